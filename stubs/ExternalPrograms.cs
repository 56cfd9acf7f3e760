// Stand-in for the back-office host: its announcements and incentive programs.
using System;
using System.Collections.Generic;

namespace Resto.Data
{
    public class ExternalAnnouncement
    {
        public string Id { get; set; }
        public bool Deleted { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public int Priority { get; set; }
        public bool VisibleInFront { get; set; }
        public bool VisibleInOffice { get; set; }
        public int ShowTime { get; set; }
        public string TextFormatted { get; set; }
        public List<string> Departments { get; set; }
        public List<string> Roles { get; set; }
        public List<string> Users { get; set; }
    }

    public class ExternalIncentiveProgram
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool Deleted { get; set; }
        public string Comment { get; set; }
        public bool Active { get; set; }
        public bool Informational { get; set; }
        public DateTime? AvailableFrom { get; set; }
        public DateTime? AvailableTo { get; set; }
        public List<string> Employees { get; set; }
        public IncentiveType IncentiveType { get; set; }
        public List<string> CookingPlaceIds { get; set; }
        public CalculationType CalculationType { get; set; }
        public CompensationType CompensationType { get; set; }
        public decimal? FixedCompensationValue { get; set; }
        public RevenueCalculationType RevenueCalculationType { get; set; }
        public RevenueKpiType RevenueKPIType { get; set; }
        public bool? RevenuePayOnce { get; set; }
        public DateTime? RevenueStartDate { get; set; }
        public DateTime? RevenueEndDate { get; set; }
        public int RevenueAmountTypeFrom { get; set; }
        public DistributionType DistributionType { get; set; }
        public bool? QuantityPayOnce { get; set; }
        public List<string> Departments { get; set; }
        public List<string> SelectedRoles { get; set; }
        public SearchType SearchInfo { get; set; }
        public List<string> PaymentTypes { get; set; }
        public List<string> SearchInfoItems { get; set; }
        public bool MainProgram { get; set; }
        public Dictionary<decimal, decimal> RevenueCompensationMap { get; set; }
        public Dictionary<decimal, string> RevenueNames { get; set; }
        public Dictionary<string, AmountPercent> QuantityCompensationMap { get; set; }
    }

    public class AmountPercent
    {
        public AmountPercent(decimal? amount, decimal? value)
        {
            Amount = amount;
            Value = value;
        }

        public decimal? Amount { get; set; }
        public decimal? Value { get; set; }
    }

    public enum IncentiveType
    {
        PERSONAL_REVENUE,
        COOKING_PLACE_TYPE_REVENUE,
        ORDER,
        COURIER_ORDER
    }

    public enum CalculationType
    {
        FIXED,
        PERCENT
    }

    public enum CompensationType
    {
        FIXED_PAYMENT,
        REVENUE_LEVEL,
        QUANTITY
    }

    public enum RevenueCalculationType
    {
        PERIOD,
        SHIFT,
        ALL,
        MONTH
    }

    public enum RevenueKpiType
    {
        REVENUE_PER_HOUR,
        PERCENT_OF_TOTAL_REVENUE
    }

    public enum DistributionType
    {
        EVERYONE,
        UNIFORM
    }

    public enum SearchType
    {
        ALL_MENU,
        GROUP,
        CATEGORY,
        PRODUCT
    }
}
