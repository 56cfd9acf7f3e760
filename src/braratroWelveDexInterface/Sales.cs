/*
 * Defines the sales and time-sheet exchange files. Sales holds one business day of an outlet; it
 * nests cash sessions, each session nests its orders, pay-ins and pay-outs, and each order its
 * dishes, payments, tax lines and discounts. People can appear both as id strings and as UserFIOB
 * records from Staff.cs, as with waiterId and waiter. EmployeesTimeSheet nests each employee's
 * actual and approved attendance intervals. Data lives in lower-case public fields for
 * System.Xml.Serialization, and the capitalised [XmlIgnore] properties read the same values.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace braratroWelveDexInterface
{
    /// <summary>
    /// The sales exchange file: one operational day of an outlet with its cash sessions.
    /// </summary>
    public class Sales
    {
        /// <summary>
        /// Field names become element names in the XML, so renaming or retyping a field changes the
        /// format the other side reads.
        /// </summary>
        public string pointOfSaleId;
        public int businessDayNumber;
        public DateTime businessDate;
        public DateTime businessDateTimeOpen;
        public DateTime businessDateTimeClose;
        public string businessDateOpenManagerId;
        public string businessDateCloseManagerId;
        public List<CashSession> cashSession;

        /// <summary>
        /// [XmlIgnore] matters most on list properties like this, because XmlSerializer writes a
        /// get-only collection property too and would repeat the list under a second name. The
        /// property returns the field's list itself, so adding to it adds to the file's data.
        /// </summary>
        [XmlIgnore]
        public List<CashSession> CashSessions => cashSession;

        [XmlIgnore]
        public DateTime BusinessDate => businessDate;

        [XmlIgnore]
        public DateTime BusinessDateTimeClose => businessDateTimeClose;
    }

    public class CashSession
    {
        public string cashRegisterId;
        public int cashRegisterNumber;
        public int cashSessionId;
        public int cashRegisterSessionId;
        public DateTime cashRegisterSessionDateTimeOpen;
        public DateTime cashRegisterSessionDateTimeClose;
        public string cashierIdSessionOpen;
        public string cashierIdSessionClose;
        public string nativeId;
        public bool mergeSession;
        public List<Order> order;
        public List<PayInOut> payIn;
        public List<PayInOut> payOut;

        [XmlIgnore]
        public string CashRegisterId => cashRegisterId;

        [XmlIgnore]
        public int CashRegisterNumber => cashRegisterNumber;

        [XmlIgnore]
        public int CashSessionId => cashSessionId;

        [XmlIgnore]
        public int CashRegisterSessionId => cashRegisterSessionId;

        [XmlIgnore]
        public DateTime CashRegisterSessionDateTimeOpen => cashRegisterSessionDateTimeOpen;

        [XmlIgnore]
        public DateTime CashRegisterSessionDateTimeClose => cashRegisterSessionDateTimeClose;

        [XmlIgnore]
        public string CashierIdSessionOpen => cashierIdSessionOpen;

        [XmlIgnore]
        public string CashierIdSessionClose => cashierIdSessionClose;

        [XmlIgnore]
        public List<Order> Orders => order;

        [XmlIgnore]
        public List<PayInOut> PayIns => payIn;

        [XmlIgnore]
        public List<PayInOut> PayOuts => payOut;
    }

    public class Order
    {
        public int orderId;
        public DateTime orderOpenDateTime;
        public DateTime orderCloseDateTime;
        public string tableId;
        public string waiterId;
        public string cashierId;
        public string restaurantSectionName;
        public bool isDelivery;
        /// <summary>
        /// Carry names and code next to the id strings above; nothing in this class keeps the two
        /// in step.
        /// </summary>
        public UserFIOB cashier;
        public UserFIOB waiter;
        public List<Dish> dish;
        public List<Payment> payment;
        public List<TaxInfo> taxes;
        public List<OrderDiscount> discounts;

        [XmlIgnore]
        public int OrderId => orderId;

        [XmlIgnore]
        public DateTime OrderOpenDateTime => orderOpenDateTime;

        [XmlIgnore]
        public DateTime OrderCloseDateTime => orderCloseDateTime;

        [XmlIgnore]
        public string TableId => tableId;

        [XmlIgnore]
        public string WaiterId => waiterId;

        [XmlIgnore]
        public string CashierId => cashierId;

        [XmlIgnore]
        public UserFIOB Cashier => cashier;

        [XmlIgnore]
        public UserFIOB Waiter => waiter;

        [XmlIgnore]
        public List<Dish> Dishes => dish;

        [XmlIgnore]
        public List<Payment> Payments => payment;
    }

    public class Dish
    {
        public Guid dishId;
        public decimal amount;
        public decimal price;
        public decimal priceSum;
        public decimal realPrice;
        public string removalId;
        /// <summary>
        /// Nullable, so a tax value that is absent stays apart from one that is zero.
        /// </summary>
        public decimal? valueAddedTax;
        public decimal? ndsSum;
        public decimal? ndsNet;
        public decimal? ndsSumFiscal;
        public int itemNumber;
        public bool storno;
        public int? soldWithItemNumber;
        public string productAccountingCategory;
        public string article;
        public string productName;
        public string cookingPlaceTypeName;
        /// <summary>
        /// Being a Guid rather than a Guid?, this is Guid.Empty unless set, while
        /// soldWithItemNumber can be null.
        /// </summary>
        public Guid soldWithDishId;

        [XmlIgnore]
        public Guid DishId => dishId;
    }

    public class Payment
    {
        public int paymentTypeId;
        public bool refund;
        public decimal sum;
        public PaymentInfo paymentInfo;

        [XmlIgnore]
        public int PaymentTypeId => paymentTypeId;

        [XmlIgnore]
        public PaymentInfo PaymentInfo => paymentInfo;
    }

    public class PaymentInfo
    {
        public string creditCardName;
        public string reason;
        public string counterpartId;
        public UserFIOB counterpart;
        public decimal? voucherNominal;
        public decimal? voucherAmount;

        [XmlIgnore]
        public string CreditCardName => creditCardName;

        [XmlIgnore]
        public string Reason => reason;

        [XmlIgnore]
        public string CounterpartId => counterpartId;

        [XmlIgnore]
        public UserFIOB Counterpart => counterpart;
    }

    /// <summary>
    /// The sums of one VAT rate in an order: net, tax and gross (net plus tax).
    /// </summary>
    public class TaxInfo
    {
        public decimal vat;
        public decimal net;
        public decimal tax;
        public decimal gross;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object while
        /// reading; the other constructor is for building one in code.
        /// </summary>
        public TaxInfo()
        {
        }

        /// <summary>
        /// Stores the four sums as given without deriving gross, so the caller keeps them
        /// consistent, e.g. net 100 and tax 20 go with gross 120.
        /// </summary>
        public TaxInfo(decimal vat, decimal net, decimal tax, decimal gross)
        {
            this.vat = vat;
            this.net = net;
            this.tax = tax;
            this.gross = gross;
        }
    }

    public class OrderDiscount
    {
        public string cardNumber;
        public string discountId;
        public decimal discountSum;
        public decimal discountValue;
        public string discountType;
    }

    public class PayInOut
    {
        public DateTime payDateTime;
        public decimal sum;

        /// <summary>
        /// Kept for XmlSerializer, as for TaxInfo.
        /// </summary>
        public PayInOut()
        {
        }

        public PayInOut(DateTime payDateTime, decimal sum)
        {
            this.payDateTime = payDateTime;
            this.sum = sum;
        }
    }

    /// <summary>
    /// The time-sheet exchange file of one outlet.
    /// </summary>
    public class EmployeesTimeSheet
    {
        public string pointOfSaleId;
        public int businessDayNumber;
        public DateTime businessDate;
        public string inn;
        public List<EmployeeAttendancesInfo> employeeEnum;

        [XmlIgnore]
        public string PointOfSaleId => pointOfSaleId;
    }

    /// <summary>
    /// One employee's actual and approved attendance intervals.
    /// </summary>
    public class EmployeeAttendancesInfo
    {
        public string employeeId;
        public string employeeCode;
        public List<EmployeeAttendance> actual;
        public List<EmployeeAttendance> approved;

        public EmployeeAttendancesInfo()
        {
        }

        /// <summary>
        /// Keeps the given lists themselves, so later changes the caller makes to them show in this
        /// object.
        /// </summary>
        public EmployeeAttendancesInfo(string employeeId, string employeeCode, List<EmployeeAttendance> actual, List<EmployeeAttendance> approved)
        {
            this.employeeId = employeeId;
            this.employeeCode = employeeCode;
            this.actual = actual;
            this.approved = approved;
        }
    }

    public class EmployeeAttendance
    {
        public DateTime from;
        public DateTime to;
        public string comment;

        public EmployeeAttendance()
        {
        }

        public EmployeeAttendance(DateTime from, DateTime to, string comment)
        {
            this.from = from;
            this.to = to;
            this.comment = comment;
        }
    }
}
