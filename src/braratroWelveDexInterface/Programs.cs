/*
 * Defines the reference-list exchange files in property form. ReferenceList<T> holds the export
 * date, import type and outlet id of one list together with its items, and AnnouncementList and
 * IncentivePrograms only fix the item type, so both share the same layout and add method. Item
 * lists start null and are created by ItemsAddItem on first use; Items then exposes that same list
 * as an IEnumerable. Links to departments, roles, users and employees are kept as id strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace braratroWelveDexInterface
{
    /// <summary>
    /// A reference list of one outlet as the exchange files hold it.
    /// </summary>
    public class ReferenceList<T>
    {
        public DateTime ExportDate { get; set; }
        /// <summary>
        /// The import-mode codes in MappingConst are ints like this one; REFERENCE_IMPORT_FULL is
        /// 1.
        /// </summary>
        public int ImportType { get; set; }
        public string PointOfSaleId { get; set; }
        public List<T> ItemsInternal { get; set; }

        /// <summary>
        /// Returns the stored list itself, not a copy, so before any item is added it returns null
        /// and callers must check for that.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<T> Items => ItemsInternal;

        /// <summary>
        /// Creates the list on first use; items are appended in call order and are not checked for
        /// duplicates.
        /// </summary>
        public void ItemsAddItem(T item)
        {
            if (ItemsInternal == null)
                ItemsInternal = new List<T>();
            ItemsInternal.Add(item);
        }
    }

    public class AnnouncementList : ReferenceList<Announcement>
    {
    }

    public class Announcement
    {
        public string Id { get; set; }
        public bool Deleted { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime? NullableDateTo { get; set; }
        public int Priority { get; set; }
        public bool VisibleInFront { get; set; }
        public bool VisibleInOffice { get; set; }
        public int ShowTime { get; set; }
        public string TextFormatted { get; set; }
        public List<string> DepartmentsInternal { get; set; }
        public List<string> RolesInternal { get; set; }
        public List<string> UsersInternal { get; set; }
    }

    public class IncentivePrograms : ReferenceList<IncentiveProgram>
    {
    }

    /// <summary>
    /// An incentive program; its types are kept as the codes of Adapter's Convert*Type methods.
    /// </summary>
    public class IncentiveProgram
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool Deleted { get; set; }
        public string Comment { get; set; }
        public bool Active { get; set; }
        public bool Informational { get; set; }
        public DateTime AvailableFrom { get; set; }
        public DateTime? NullableAvailableTo { get; set; }
        public List<string> EmployeesInternal { get; set; }
        public int IncentiveType { get; set; }
        public string CookingPlaceId { get; set; }
        public int CalculationType { get; set; }
        public int CompensationType { get; set; }
        public decimal FixedCompensationValueInternal { get; set; }
        public int RevenueCalculationType { get; set; }
        public int RevenueKPIType { get; set; }
        public bool? NullableRevenuePayOnce { get; set; }
        public DateTime? NullableRevenueStartDate { get; set; }
        public DateTime? NullableRevenueEndDate { get; set; }
        public int RevenueAmountTypeFrom { get; set; }
        public int DistributionType { get; set; }
        public bool? NullableQuantityPayOnce { get; set; }
        public List<string> DepartmentsInternal { get; set; }
        public List<string> SelectedRolesInternal { get; set; }
        public int SearchInfo { get; set; }
        public List<string> PaymentTypesInternal { get; set; }
        public List<string> SearchInfoItemsInternal { get; set; }
        public bool MainProgram { get; set; }
        /// <summary>
        /// Revenue items pair a threshold with a compensation, and quantity items pair an item id
        /// and amount with a compensation; neither list is sorted or checked here.
        /// </summary>
        public List<RevenueCompensationItem> RevenueCompensationMapInternal { get; set; }
        public List<QuantityCompensationItem> QuantityCompensationMapInternal { get; set; }

        /// <summary>
        /// Reads a missing NullableRevenuePayOnce as false; the setter always stores a value, so
        /// once set the field is never null again and the file carries it explicitly.
        /// </summary>
        [XmlIgnore]
        public bool RevenuePayOnce
        {
            get { return NullableRevenuePayOnce.GetValueOrDefault(); }
            set { NullableRevenuePayOnce = value; }
        }
    }

    public class RevenueCompensationItem
    {
        public decimal ThresholdValueInternal { get; set; }
        public decimal CompensationInternal { get; set; }
        public string Name { get; set; }
    }

    public class QuantityCompensationItem
    {
        public string ItemId { get; set; }
        public decimal AmountInternal { get; set; }
        public decimal CompensationInternal { get; set; }
    }
}
