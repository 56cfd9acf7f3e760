// Stand-in for the back-office host: its menu, discount and fast-menu objects.
using System;
using System.Collections.Generic;

namespace Resto.Data
{
    public class ExternalMenu
    {
        public string DepartmentId { get; set; }
        public DateTime? DateFrom { get; set; }
        public bool? NotAccountNds { get; set; }
        public bool SkipNomenclature { get; set; }
        public bool? SkipCookingPlaceTypes { get; set; }
        public bool? SkipFastMenu { get; set; }
        public bool? SkipPaymentTypes { get; set; }
        public bool? SkipRemovalTypes { get; set; }
        public bool? SkipProductCategories { get; set; }
        public bool SkipDiscountInfo { get; set; }
        public ExternalDiscountInfo DiscountInfo { get; set; }
        public int PaymentDiscountConstraintImportType { get; set; }
        public List<ExternalCookingPlace> CookingPlaces { get; } = new List<ExternalCookingPlace>();
        public List<ExternalFastMenuPage> FastMenuPages { get; } = new List<ExternalFastMenuPage>();
        public List<ExternalPaymentType> PaymentTypes { get; } = new List<ExternalPaymentType>();
        public List<ExternalRemovalType> RemovalTypes { get; } = new List<ExternalRemovalType>();
        public List<ExternalProductCategory> ProductCategories { get; } = new List<ExternalProductCategory>();
        public List<ExternalMenuGroup> MenuGroups { get; } = new List<ExternalMenuGroup>();
        public List<ExternalMenuItem> MenuItems { get; } = new List<ExternalMenuItem>();
        public List<ExternalPaymentTypeDiscountConstraint> PaymentDiscountConstraints { get; } = new List<ExternalPaymentTypeDiscountConstraint>();
    }

    public class ExternalMenuGroup
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public bool Deleted { get; set; }
        public string Article { get; set; }
        public string ParentId { get; set; }
        public string ExternalMappingId { get; set; }
        public string Color { get; set; }
        public string FontColor { get; set; }
        public string FastCode { get; set; }
        public int? Position { get; set; }
    }

    public class ExternalMenuItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public bool? IncludedInMenu { get; set; }
        public bool Deleted { get; set; }
        public string Article { get; set; }
        public string GroupId { get; set; }
        public string CategoryId { get; set; }
        public decimal? Price { get; set; }
        public decimal? ValueAddedTax { get; set; }
        public int? CookingPlaceTypeId { get; set; }
        public bool IsDishOfDay { get; set; }
        public bool IsFlyerProgram { get; set; }
        public bool ChequePrintable { get; set; }
        public bool PrechequePrintable { get; set; }
        public bool CookWithMainDish { get; set; }
        public List<ExternalModifier> Modifiers { get; } = new List<ExternalModifier>();
        public string ExternalMappingId { get; set; }
        public List<string> Barcodes { get; set; }
        public bool UseBalanceForSell { get; set; }
        public string Color { get; set; }
        public string FontColor { get; set; }
        public string FastCode { get; set; }
        public int? Position { get; set; }
    }

    public class ExternalModifier
    {
        public string ModifierId { get; set; }
        public int? MinAmount { get; set; }
        public int? MaxAmount { get; set; }
    }

    public class ExternalCookingPlace
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int DefaultCookingTimeSec { get; set; }
    }

    public class ExternalFastMenuPage
    {
        public ExternalFastMenuPage(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public List<string> Cells { get; } = new List<string>();
    }

    public class ExternalPaymentType
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string PaymentTypeGroup { get; set; }
        public bool? EmployeeAuthorization { get; set; }
        public decimal? Nominal { get; set; }
        public bool IsFiscal { get; set; }
        public bool SetExactPrice { get; set; }
        public List<string> ProductsAndGroups { get; set; }
        public List<int> CompatibleCategories { get; set; }
        public bool Combinable { get; set; }
    }

    public class ExternalRemovalType
    {
        public ExternalRemovalType(string id, string name, bool isWriteOff, string type)
        {
            Id = id;
            Name = name;
            IsWriteOff = isWriteOff;
            Type = type;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsWriteOff { get; set; }
        public string Type { get; set; }
    }

    public class ExternalProductCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ExternalMappingId { get; set; }
        public bool Deleted { get; set; }
    }

    public class ExternalPaymentTypeDiscountConstraint
    {
        public ExternalPaymentTypeDiscountConstraint(int? paymentTypeId, string discountId, bool unbound)
        {
            PaymentTypeId = paymentTypeId;
            DiscountId = discountId;
            Unbound = unbound;
        }

        public int? PaymentTypeId { get; set; }
        public string DiscountId { get; set; }
        public bool Unbound { get; set; }
    }

    public class ExternalDiscountInfo
    {
        public bool MergeDiscountCards { get; set; }
        public List<ExternalDiscountPeriod> Periods { get; set; }
        public List<ExternalDiscountCard> DiscountCards { get; set; }
        public List<ExternalDiscount> Discounts { get; set; }
    }

    public class ExternalDiscountPeriod
    {
        public string PeriodId { get; set; }
        public string PeriodName { get; set; }
        public List<DateInterval> TimePeriods { get; set; }
        public HashSet<int> DaysOfWeek { get; set; }
    }

    public class DateInterval
    {
        public DateInterval()
        {
        }

        public DateInterval(DateTime from, DateTime to)
        {
            From = from;
            To = to;
        }

        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
    }

    public class ExternalDiscount
    {
        public string DiscountId { get; set; }
        public string Name { get; set; }
        public string CheckName { get; set; }
        public decimal? DiscountValue { get; set; }
        public string DiscountPeriodId { get; set; }
        public bool? Deleted { get; set; }
        public string DiscountType { get; set; }
        public string Mask { get; set; }
        public bool IsManual { get; set; }
        public bool IsCard { get; set; }
        public bool IsAutomatic { get; set; }
        public int? CategorisedDiscountImportType { get; set; }
        public bool CanBeAppliedSelectively { get; set; }
        public decimal? MinOrderSum { get; set; }
        public Dictionary<string, decimal> DiscountByCategory { get; set; }
        public List<int> IgnoredProductCategories { get; set; }
    }

    public class ExternalDiscountCard
    {
        public string CardNumber { get; set; }
        public string CardOwner { get; set; }
        public string DiscountId { get; set; }
    }
}
