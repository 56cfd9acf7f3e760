/*
 * Defines the menu exchange file as plain public fields, the shape System.Xml.Serialization reads
 * and writes. Menu holds the nomenclature of groups and items, the reference lists and the
 * discounts, and items point at groups and categories by id strings or numbers rather than by
 * object references. The add methods only grow lists that start out null, so a new Menu carries
 * null for every section it was never given, and ValidateMenu reads a null list as empty. The
 * [XmlIgnore] accessors give code a view of a field without writing the value into the XML a
 * second time.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace braratroWelveDexInterface
{
    /// <summary>
    /// The menu exchange file: nomenclature, cooking places, fast menu, payment, removal and
    /// product-category references and the discounts.
    /// </summary>
    public class Menu
    {
        public string pointOfSaleId;
        public DateTime dateFrom;
        public bool isNotAccountVAT;
        public bool skipNomenclature;
        public Nomenclature nomenclature;
        public bool skipCookingPlaceTypes;
        public List<CookingPlace> cookingPlaceTypeEnum;
        public bool skipFastMenu;
        public List<FastMenuPage> fastMenuItemEnum;
        public bool skipPaymentTypes;
        public List<PaymentType> paymentTypeEnum;
        public bool skipRemovalTypes;
        public List<RemovalType> removalTypeEnum;
        public bool skipProductCategories;
        public List<ProductCategory> productCategoryEnum;
        public bool skipDiscountInfo;
        public DiscountInfo discountInfo;
        public int paymentDiscountConstraintType;
        public List<PaymentTypeDiscountConstraint> paymentDiscountConstraints;

        /// <summary>
        /// Creates the constraint list on first use, so a menu with no constraints keeps a null
        /// list; duplicates are not checked, and adding the same payment type and discount twice
        /// stores two entries.
        /// </summary>
        public void AddPaymentDiscountConstraint(int paymentTypeId, string discountId, bool unbound)
        {
            if (paymentDiscountConstraints == null)
                paymentDiscountConstraints = new List<PaymentTypeDiscountConstraint>();
            paymentDiscountConstraints.Add(new PaymentTypeDiscountConstraint
                {
                    paymentTypeId = paymentTypeId,
                    discountId = discountId,
                    unbound = unbound
                });
        }
    }

    public class Nomenclature
    {
        public List<MenuGroup> menuGroupEnum;
        public List<MenuItem> menuItemEnum;
    }

    public class MenuGroup
    {
        public string menuGroupId;
        public string name;
        public string type;
        public bool deleted;
        public string article;
        public string parent;
        public string externalMappingId;
        public string Color;
        public string FontColor;
        public int? fastCode;

        /// <summary>
        /// Get-only accessors like this one return their field as it is; [XmlIgnore] keeps them out
        /// of the XML, so each value travels only under its field's name.
        /// </summary>
        [XmlIgnore]
        public string Type => type;

        [XmlIgnore]
        public string ExternalMappingId => externalMappingId;
    }

    public class MenuItem
    {
        public string menuItemId;
        public string name;
        public string type;
        public bool includedInMenu;
        public bool deleted;
        public string article;
        public string group;
        public string category;
        public decimal price;
        public decimal VAT;
        public int cookingPlaceType;
        public bool dishOfDay;
        public bool flyerProgram;
        public bool printInCheque;
        public bool printInPrecheque;
        public bool cookWithMainDish;
        public List<Modifier> modifierEnum;
        public string externalMappingId;
        public List<string> barcodes;
        public bool? useBalanceForSell;
        public string Color;
        public string FontColor;
        public int? fastCode;

        /// <summary>
        /// Wraps the nullable field in a read-write property; [XmlIgnore] is needed here, since
        /// XmlSerializer writes public read-write properties and would otherwise add a second
        /// element next to useBalanceForSell.
        /// </summary>
        [XmlIgnore]
        public bool? UseBalanceForSell
        {
            get { return useBalanceForSell; }
            set { useBalanceForSell = value; }
        }

        /// <summary>
        /// Gives the fast code as text, or null when fastCode holds no value; for example 15 gives
        /// "15".
        /// </summary>
        [XmlIgnore]
        public string FastCodeXML => fastCode?.ToString();

        [XmlIgnore]
        public string ExternalMappingId => externalMappingId;
    }

    public class Modifier
    {
        public string modifierId;
        public int minAmount;
        public int maxAmount;
    }

    public class CookingPlace
    {
        public int id;
        public string name;
        public int defaultCookingTimeSec;

        [XmlIgnore]
        public string Name => name;
    }

    public class FastMenuPage
    {
        public string name;
        /// <summary>
        /// Starts as an empty list, unlike the other lists in this file, so a page built in code
        /// can take cells right away.
        /// </summary>
        public List<string> fastMenuCell = new List<string>();
    }

    public class PaymentType
    {
        public int paymentTypeId;
        public string name;
        public string paymentTypeGroup;
        public bool employeeAuthorization;
        public decimal? voucherNominal;
        public bool isFiscal;
        public bool setExactPrice;
        public List<int> productsAndGroups;
        public List<int> compatibleCategories;
        public bool combinable;

        [XmlIgnore]
        public string Name => name;

        [XmlIgnore]
        public int TypeId => paymentTypeId;
    }

    public class RemovalType
    {
        public string removalTypeId;
        public string name;
        public bool IsWriteOff;
        public string type;

        [XmlIgnore]
        public string Name => name;

        [XmlIgnore]
        public string Type => type;
    }

    public class ProductCategory
    {
        public int productCategoryId;
        public string name;
        public string externalMappingId;
        public bool deleted;

        [XmlIgnore]
        public string Name => name;

        [XmlIgnore]
        public string ExternalMappingId => externalMappingId;
    }

    public class PaymentTypeDiscountConstraint
    {
        public int paymentTypeId;
        public string discountId;
        public bool unbound;
    }

    public class DiscountInfo
    {
        public bool skipDiscountDiscountCards;
        public List<DiscountPeriod> discountPeriods;
        public List<Discount> discounts;
    }

    /// <summary>
    /// A discount period; each time period is a start and an end in minutes since midnight, kept
    /// at the same index of periodStarts and periodEnds.
    /// </summary>
    public class DiscountPeriod
    {
        public string discountPeriodId;
        public string name;
        public List<int> periodStarts;
        public List<int> periodEnds;
        public List<int> daysOfWeek;

        /// <summary>
        /// Appends to both lists together so that a start and its end share an index; for example
        /// AddPeriod(540, 1020) stores 09:00 to 17:00 at the next index. Values are stored as
        /// given.
        /// </summary>
        public void AddPeriod(int start, int end)
        {
            if (periodStarts == null)
                periodStarts = new List<int>();
            if (periodEnds == null)
                periodEnds = new List<int>();
            periodStarts.Add(start);
            periodEnds.Add(end);
        }

        /// <summary>
        /// Counts the starts only and reads a null list as zero; this equals the count of ends
        /// while periods are added through AddPeriod, and ValidateMenu reports a menu where the two
        /// counts differ.
        /// </summary>
        public int GetPeriodsCount()
        {
            return periodStarts == null ? 0 : periodStarts.Count;
        }
    }

    public class Discount
    {
        public string discountId;
        public string name;
        public string checkName;
        public decimal discountValue;
        public string discountPeriodId;
        public bool deleted;
        public string type;
        public string mask;
        public bool isManual;
        public bool isCard;
        public bool isAutomatic;
        public int isCategorisedDiscount;
        public bool canBeAppliedSelectively;
        public decimal? minOrderSum;
        public List<DiscountCard> discountCards;
        /// <summary>
        /// ValidateMenu reports a discount that lists a category twice, or that gives some
        /// per-category values but fewer of them than it has categories.
        /// </summary>
        public List<int> productCategories;
        public List<decimal> categoryDiscountValues;
    }

    public class DiscountCard
    {
        public string cardNumber;
        public string cardOwner;
    }
}
