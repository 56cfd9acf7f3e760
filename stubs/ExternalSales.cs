// Stand-in for the back-office host: its cash sessions, orders and time sheet.
using System;
using System.Collections.Generic;
using Resto.Framework.Data;

namespace Resto.Data
{
    public class ExternalCafeSession
    {
        public ExternalCafeSession(int cashRegisterNumber, int sessionNumber, DateTime? dateTimeOpened, DateTime? dateTimeClosed,
                                   string cashierOpenedId, string cashierClosedId, DateInfo operDay)
        {
            CashRegisterNumber = cashRegisterNumber;
            SessionNumber = sessionNumber;
            DateTimeOpened = dateTimeOpened;
            DateTimeClosed = dateTimeClosed;
            CashierOpenedId = cashierOpenedId;
            CashierClosedId = cashierClosedId;
            OperDay = operDay;
        }

        public int CashRegisterNumber { get; set; }
        public int SessionNumber { get; set; }
        public DateTime? DateTimeOpened { get; set; }
        public DateTime? DateTimeClosed { get; set; }
        public string CashierOpenedId { get; set; }
        public string CashierClosedId { get; set; }
        public DateInfo OperDay { get; set; }
        public string DepartmentId { get; set; }
        public int? ExportSessionNumber { get; set; }
        public string CashRegisterSerial { get; set; }
        public int? SessionFiscalNumber { get; set; }
        public Guid? NativeId { get; set; }
        public bool MergeSession { get; set; }
        public List<ExternalOrder> Orders { get; } = new List<ExternalOrder>();
        public List<ExternalPayInOut> PayIns { get; } = new List<ExternalPayInOut>();
        public List<ExternalPayInOut> PayOuts { get; } = new List<ExternalPayInOut>();
    }

    public class ExternalOrder
    {
        public int Number { get; set; }
        public DateTime? DateTimeOpened { get; set; }
        public DateTime? DateTimeClosed { get; set; }
        public string TableNumberStr { get; set; }
        public int RestaurantSectionId { get; set; }
        public string WaiterId { get; set; }
        public string CashierId { get; set; }
        public string RestaurantSectionName { get; set; }
        public bool IsDeliveryOrder { get; set; }
        public UserFIOBIdentifier Cashier { get; set; }
        public UserFIOBIdentifier Waiter { get; set; }
        public List<ExternalOrderItem> Items { get; } = new List<ExternalOrderItem>();
        public List<ExternalOrderPayment> Payments { get; } = new List<ExternalOrderPayment>();
        public Dictionary<decimal, decimal> FiscalNdsSum { get; set; } = new Dictionary<decimal, decimal>();
        public Dictionary<decimal, decimal> FiscalNdsNet { get; } = new Dictionary<decimal, decimal>();
        public List<ExternalOrderSumCorrection> OrderCorrections { get; set; } = new List<ExternalOrderSumCorrection>();
    }

    public class ExternalOrderItem
    {
        public Guid DishId { get; set; }
        public decimal? Amount { get; set; }
        public decimal? Price { get; set; }
        public decimal? PriceSum { get; set; }
        public decimal? SumWithDiscount { get; set; }
        public string RemovalId { get; set; }
        public decimal? SoldWishNds { get; set; }
        public decimal? NdsSum { get; set; }
        public decimal? NdsNet { get; set; }
        public decimal? NdsSumFiscal { get; set; }
        public int ItemNumber { get; set; }
        public bool Storno { get; set; }
        public int? SoldWithItemNumber { get; set; }
        public string ProductAccountingCategory { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string CookingPlaceTypeName { get; set; }
        public Guid? SoldWithDishId { get; set; }
    }

    public class ExternalOrderPayment
    {
        public int PaymentTypeId { get; set; }
        public bool? IsRefund { get; set; }
        public decimal? Sum { get; set; }
        public string CreditCardName { get; set; }
        public string Reason { get; set; }
        public string CounterpartId { get; set; }
        public UserFIOBIdentifier Counterpart { get; set; }
        public decimal? Nominal { get; set; }
        public int? VouchersNum { get; set; }
    }

    public class ExternalOrderSumCorrection
    {
        public string DiscountId { get; set; }
        public decimal? DiscountSum { get; set; }
        public decimal? DiscountValue { get; set; }
        public string DiscountType { get; set; }
    }

    public class ExternalOrderDiscount : ExternalOrderSumCorrection
    {
        public string CardNumber { get; set; }
    }

    public class ExternalPayInOut
    {
        public ExternalPayInOut(DateTime? payDateTime, decimal? sum)
        {
            PayDateTime = payDateTime;
            Sum = sum;
        }

        public DateTime? PayDateTime { get; set; }
        public decimal? Sum { get; set; }
    }

    public class ExternalTimeSheet
    {
        public string Inn { get; set; }
        public List<ExternalEmployeeAttendance> Employees { get; } = new List<ExternalEmployeeAttendance>();
    }

    public class ExternalEmployeeAttendance
    {
        public string EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string PointOfSaleId { get; set; }
        public DateTime? TimeFrom { get; set; }
        public DateTime? TimeTo { get; set; }
        public DateTime? ActualTimeFrom { get; set; }
        public DateTime? ActualTimeTo { get; set; }
        public string Comment { get; set; }
    }

    public class RestaurantSection : PersistedEntity
    {
        public long LocalId { get; set; }
    }

    public class Department
    {
        public RestaurantSection Section { get; set; }
    }
}
