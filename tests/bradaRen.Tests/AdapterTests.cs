/*
 * Checks the Adapter.Convert overloads that turn the host's exchange objects (menu, staff,
 * announcements, incentive programs, discount info) into the exchange-file classes and back.
 * SampleMenu and SampleStaff build a new object graph on each call, so a test can change one and
 * still compare it with a fresh copy. Round-trip tests convert twice and use strict
 * Assert.Equivalent, so every field set in a sample must survive both directions. The sort-mode
 * theory checks the order of the converted lists and that the caller's own lists keep their order.
 * CheckCodes checks that each incentive-program enum maps to and from its integer code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using braratroWelveDexInterface;
using Resto.Data;
using Xunit;
using static bradaRen.MenuSortMode;

namespace bradaRen.Tests
{
    public class AdapterTests
    {
        /// <summary>
        /// A clock time on today's date, e.g. At(12, 0) is today at 12:00. The round-trip tests
        /// depend on this, because converted times are expected to come back on DateTime.Today (see
        /// DiscountPeriodBoundsAreMinutesSinceMidnight).
        /// </summary>
        private static DateTime At(int hour, int minute) => DateTime.Today.AddHours(hour).AddMinutes(minute);

        /// <summary>
        /// Joins the selected keys with commas so that content and order can be checked as one
        /// string, e.g. groups g3, g1, g2 give "g3,g1,g2".
        /// </summary>
        private static string Ids<T>(IEnumerable<T> items, Func<T, object> id) => string.Join(",", items.Select(id));

        /// <summary>
        /// A card discount whose other fields are fixed; only its id and category map vary between
        /// calls.
        /// </summary>
        private static ExternalDiscount Discount(string id, Dictionary<string, decimal> byCategory) => new ExternalDiscount
        {
            DiscountId = id, Name = id, DiscountValue = 5m, DiscountPeriodId = "p1", Deleted = false, IsCard = true,
            CategorisedDiscountImportType = 0, MinOrderSum = 100m, DiscountByCategory = byCategory
        };

        private static ExternalDiscountCard Card(string number, string discountId) =>
            new ExternalDiscountCard { CardNumber = number, CardOwner = "o", DiscountId = discountId };

        /// <summary>
        /// Group ids g3, g1, g2 carry names B, C, A, and cooking places 2, 3, 1 carry Hot, Bar,
        /// Cold, so default, by-name and by-id order each give a different list. The list
        /// properties are get-only, so their items are added after the initializer.
        /// </summary>
        private static ExternalMenu SampleMenu()
        {
            var ext = new ExternalMenu
            {
                DepartmentId = "dep1", DateFrom = new DateTime(2026, 12, 13), NotAccountNds = true, SkipCookingPlaceTypes = false,
                SkipFastMenu = false, SkipPaymentTypes = true, SkipRemovalTypes = false, SkipProductCategories = false,
                PaymentDiscountConstraintImportType = 1,
                DiscountInfo = new ExternalDiscountInfo
                {
                    Periods =
                    [
                        new ExternalDiscountPeriod
                        {
                            // Days 1 and 5 with one interval from 12:00 to 15:30 today.
                            PeriodId = "p1", PeriodName = "Lunch", DaysOfWeek = [1, 5],
                            TimePeriods = [new DateInterval(At(12, 0), At(15, 30))]
                        }
                    ],
                    Discounts = [Discount("d1", new Dictionary<string, decimal> { ["5"] = 10m }), Discount("d2", null)],
                    DiscountCards = [Card("c1", "d1"), Card("c2", "d1"), Card("c3", "d2")]
                }
            };
            // Under SORT_BY_NAME the names A, B, C give g2, g3, g1; under SORT_BY_ID the result is
            // g1, g2, g3.
            ext.MenuGroups.Add(new() { Id = "g3", Name = "B", Type = "G", FastCode = "7", Color = "red" });
            ext.MenuGroups.Add(new() { Id = "g1", Name = "C", ParentId = "g3", ExternalMappingId = "x1" });
            // A deleted group; the tests still expect it in menuGroupEnum.
            ext.MenuGroups.Add(new() { Id = "g2", Name = "A", Deleted = true });
            // FastCode "12" is a string here but is expected as the number 12 after conversion.
            var tea = new ExternalMenuItem
            {
                Id = "i1", Name = "Tea", Type = "DISH", IncludedInMenu = true, GroupId = "g1", CategoryId = "5", Price = 2.5m,
                ValueAddedTax = 10m, CookingPlaceTypeId = 2, IsDishOfDay = true, Barcodes = ["460"], UseBalanceForSell = true, FastCode = "12"
            };
            // Modifiers are added as m2 then m1; the default mode keeps that order, and both other
            // modes are expected to give m1, m2.
            tea.Modifiers.AddRange([new() { ModifierId = "m2", MinAmount = 0, MaxAmount = 2 }, new() { ModifierId = "m1", MinAmount = 1, MaxAmount = 1 }]);
            ext.MenuItems.Add(tea);
            // Soup sorts before Tea by name, so SORT_BY_NAME expects i2, i1.
            ext.MenuItems.Add(new() { Id = "i2", Name = "Soup", IncludedInMenu = false, Price = 4m, ValueAddedTax = 0m, CookingPlaceTypeId = 1 });
            ext.CookingPlaces.AddRange([new() { Id = 2, Name = "Hot", DefaultCookingTimeSec = 300 },
                new() { Id = 3, Name = "Bar" }, new() { Id = 1, Name = "Cold" }]);
            // ProductsAndGroups holds strings "10" and "20", which are expected as the integers 10
            // and 20.
            ext.PaymentTypes.Add(new ExternalPaymentType
            {
                Id = 1, Name = "Cash", PaymentTypeGroup = "CASH", EmployeeAuthorization = true, Nominal = 50m, IsFiscal = true,
                ProductsAndGroups = ["10", "20"], CompatibleCategories = [3], Combinable = true
            });
            ext.RemovalTypes.Add(new ExternalRemovalType("r1", "Spoilt", true, "W"));
            ext.ProductCategories.Add(new() { Id = 5, Name = "Food", ExternalMappingId = "x5" });
            var page = new ExternalFastMenuPage("Main");
            // The empty cell between the two items is expected to be kept as it is.
            page.Cells.AddRange(["i1", "", "i2"]);
            ext.FastMenuPages.Add(page);
            ext.PaymentDiscountConstraints.Add(new ExternalPaymentTypeDiscountConstraint(1, "d1", true));
            return ext;
        }

        /// <summary>
        /// u2 has no role, card or first name, and dep2 has no time corrections, so the round trip
        /// must give back nulls where these were null.
        /// </summary>
        private static ExternalStaff SampleStaff()
        {
            var ext = new ExternalStaff("dep1");
            ext.Users.Add(new()
            {
                Id = "u1", FirstName = "Ann", MiddleName = "B", LastName = "Lee", Client = true, Birthday = new DateTime(1990, 5, 1),
                BlockReason = "left", Card = "777", DepartmentId = "dep1", Code = "12", RoleId = "3"
            });
            ext.Users.Add(new() { Id = "u2", LastName = "Kim", Company = true });
            ext.Roles.Add(new() { Id = 3, Name = "Cook", MaximumAttendanceTime = 600 });
            // A correction for role 3 from 08:00 to 17:30 today; conversion is expected to give
            // "08:00:00" and "17:30:00".
            ext.Departments.Add(new()
            {
                Id = "dep1", Name = "Hall",
                TimeCorrectionMap = new Dictionary<int, DateInterval> { [3] = new DateInterval(At(8, 0), At(17, 30)) }
            });
            ext.Departments.Add(new() { Id = "dep2", Name = "Bar" });
            return ext;
        }

        [Fact]
        public void ExternalMenuBecomesMenuWithEachPart()
        {
            var menu = Adapter.Convert(SampleMenu(), SORT_DEFAULT);

            // pointOfSaleId comes from DepartmentId, isNotAccountVAT from NotAccountNds and the
            // constraint type from PaymentDiscountConstraintImportType.
            Assert.Equal(("dep1", true, 1), (menu.pointOfSaleId, menu.isNotAccountVAT, menu.paymentDiscountConstraintType));
            Assert.Equal("g3,g1,g2", Ids(menu.nomenclature.menuGroupEnum, g => g.menuGroupId));
            // Index 0 is Tea because SORT_DEFAULT keeps the input order.
            var tea = menu.nomenclature.menuItemEnum[0];
            Assert.Equal(("i1", 12, 2), (tea.menuItemId, tea.fastCode.Value, tea.cookingPlaceType));
            Assert.Equal("m2:0-2,m1:1-1", Ids(tea.modifierEnum, m => $"{m.modifierId}:{m.minAmount}-{m.maxAmount}"));
            Assert.Equal("2,3,1", Ids(menu.cookingPlaceTypeEnum, c => c.id));
            Assert.Equal(new[] { 10, 20 }, menu.paymentTypeEnum.Single().productsAndGroups);
            Assert.Equal("r1", menu.removalTypeEnum.Single().removalTypeId);
            Assert.Equal("x5", menu.productCategoryEnum.Single().externalMappingId);
            Assert.Equal(new[] { "i1", "", "i2" }, menu.fastMenuItemEnum.Single().fastMenuCell);
            Assert.Equal("p1", menu.discountInfo.discountPeriods.Single().discountPeriodId);
            var d1 = menu.discountInfo.discounts[0];
            // d1 owns two of the three cards (c1 and c2), and its category key "5" becomes the
            // integer 5.
            Assert.Equal(("d1", 2, 5), (d1.discountId, d1.discountCards.Count, d1.productCategories.Single()));
            var constraint = menu.paymentDiscountConstraints.Single();
            Assert.Equal((1, "d1", true), (constraint.paymentTypeId, constraint.discountId, constraint.unbound));
        }

        [Fact]
        public void MenuConvertsBackToSameExternalMenu()
        {
            var ext = SampleMenu();

            // Menu to exchange object and back again with the same mode; strict equivalence then
            // compares all nested values with those of the original.
            var back = Adapter.Convert(Adapter.Convert(ext, SORT_DEFAULT), SORT_DEFAULT);

            Assert.Equivalent(ext, back, strict: true);
            Assert.Equal("g3,g1,g2", Ids(back.MenuGroups, g => g.Id));
        }

        /// <summary>
        /// Deleted is true and VisibleInOffice is left false, so both flag values are carried
        /// through the round trip.
        /// </summary>
        private static ExternalAnnouncement Announcement(string id, List<string> departments) => new ExternalAnnouncement
        {
            Id = id, Deleted = true, DateFrom = new DateTime(2026, 3, 1), DateTo = new DateTime(2026, 3, 9), Priority = 2,
            VisibleInFront = true, ShowTime = 30, TextFormatted = id, Departments = departments,
            Roles = ["r1"], Users = ["u1"]
        };

        [Fact]
        public void AnnouncementsConvertBothWaysWithPointOfSale()
        {
            var named = Announcement("a1", ["dep1", "dep2"]);
            var unnamed = Announcement("a2", null);

            var list = Adapter.Convert(new List<ExternalAnnouncement> { named, unnamed });

            // With departments dep1 and dep2 on the first announcement and none on the second, the
            // list is expected to take dep1.
            Assert.Equal(("dep1", MappingConst.REFERENCE_IMPORT_FULL.Id), (list.PointOfSaleId, list.ImportType));
            Assert.Equivalent(new[] { named, unnamed }, Adapter.Convert(list), strict: true);
            // "?" is expected when no announcement names any department.
            Assert.Equal("?", Adapter.Convert(new List<ExternalAnnouncement> { unnamed }).PointOfSaleId);
        }

        [Fact]
        public void IncentiveProgramsConvertBothWaysWithCompensationMaps()
        {
            // IncentiveType ORDER is expected as code 2. RevenueNames uses the same thresholds as
            // RevenueCompensationMap (1000 gives 5 and "low", 2000 gives 8 and "high"), so each
            // threshold becomes one entry that holds both its compensation and its name.
            var program = new ExternalIncentiveProgram
            {
                Id = "ip1", Name = "Bonus", Active = true, AvailableFrom = new DateTime(2026, 1, 1), Employees = ["u1"],
                IncentiveType = IncentiveType.ORDER,
                CookingPlaceIds = ["cp1"], CalculationType = CalculationType.PERCENT, CompensationType = CompensationType.QUANTITY,
                FixedCompensationValue = 15m, RevenueCalculationType = RevenueCalculationType.MONTH,
                RevenueKPIType = RevenueKpiType.PERCENT_OF_TOTAL_REVENUE, RevenuePayOnce = true,
                RevenueAmountTypeFrom = 1, DistributionType = DistributionType.UNIFORM,
                QuantityPayOnce = false, Departments = ["dep1"], SelectedRoles = ["r1"], SearchInfo = SearchType.PRODUCT,
                PaymentTypes = ["pt1"], SearchInfoItems = ["i1"], MainProgram = true,
                RevenueCompensationMap = new Dictionary<decimal, decimal> { [1000m] = 5m, [2000m] = 8m },
                RevenueNames = new Dictionary<decimal, string> { [1000m] = "low", [2000m] = "high" },
                QuantityCompensationMap = new Dictionary<string, AmountPercent> { ["i1"] = new AmountPercent(3m, 10m) }
            };

            var programs = Adapter.Convert(new List<ExternalIncentiveProgram> { program });

            var item = programs.ItemsInternal.Single();
            // The department list gives the point of sale, and the single cooking place id becomes
            // CookingPlaceId.
            Assert.Equal(("dep1", 2, "cp1"), (programs.PointOfSaleId, item.IncentiveType, item.CookingPlaceId));
            Assert.Equal("high", item.RevenueCompensationMapInternal.Single(r => r.CompensationInternal == 8m).Name);
            Assert.Equal(3m, item.QuantityCompensationMapInternal.Single().AmountInternal);
            // Converting back is expected to rebuild the program in full, including all three
            // dictionaries.
            Assert.Equivalent(new[] { program }, Adapter.Convert(programs), strict: true);
        }

        [Fact]
        public void ExternalStaffBecomesStaff()
        {
            var staff = Adapter.Convert(SampleStaff(), new DateTime(2026, 12, 13), SORT_DEFAULT);

            Assert.Equal(("dep1", new DateTime(2026, 12, 13)), (staff.pointOfSaleId, staff.businessDate));
            // RoleId "3" becomes role 3; u2, with no role and no card, shows empty values in those
            // positions.
            Assert.Equal("u1:3:Lee:777,u2::Kim:", Ids(staff.employeeEnum, e => $"{e.id}:{e.role}:{e.lastName}:{e.card}"));
            var role = staff.roleEnum.Single();
            Assert.Equal((3, "Cook", (int?)600), (role.id, role.name, role.maximumAttendanceTime));
            var correction = staff.departmentEnum[0].timeCorrections.Single();
            // The dictionary key 3 becomes RoleId, and the bounds become time-of-day strings with
            // seconds.
            Assert.Equal((3, "08:00:00", "17:30:00"), (correction.RoleId, correction.from, correction.to));
        }

        [Fact]
        public void StaffConvertsBackToSameExternalStaff()
        {
            var staff = Adapter.Convert(SampleStaff(), new DateTime(2026, 12, 13), SORT_DEFAULT);

            // A second, fresh SampleStaff is the expected value; this works because At builds the
            // same times today, so the times rebuilt from "08:00:00" and "17:30:00" must fall on
            // today's date.
            Assert.Equivalent(SampleStaff(), Adapter.Convert(staff, SORT_DEFAULT), strict: true);
        }

        [Theory]
        [InlineData(SORT_DEFAULT, "g3,g1,g2", "i1,i2", "2,3,1", "m2,m1")]
        [InlineData(SORT_BY_NAME, "g2,g3,g1", "i2,i1", "3,1,2", "m1,m2")]
        [InlineData(SORT_BY_ID, "g1,g2,g3", "i1,i2", "1,2,3", "m1,m2")]
        public void SortModeOrdersMenuListsButNotTheCallersLists(MenuSortMode mode, string groups, string items, string places, string modifiers)
        {
            var ext = SampleMenu();

            var menu = Adapter.Convert(ext, mode);

            Assert.Equal(groups, Ids(menu.nomenclature.menuGroupEnum, g => g.menuGroupId));
            Assert.Equal(items, Ids(menu.nomenclature.menuItemEnum, i => i.menuItemId));
            Assert.Equal(places, Ids(menu.cookingPlaceTypeEnum, c => c.id));
            // Only i1 has modifiers, so it is looked up by id because its position depends on the
            // mode.
            Assert.Equal(modifiers, Ids(menu.nomenclature.menuItemEnum.Single(i => i.menuItemId == "i1").modifierEnum, m => m.modifierId));
            // After a sorted conversion, the caller's groups and i1's modifiers must still be in
            // the order they were built in.
            Assert.Equal("g3,g1,g2", Ids(ext.MenuGroups, g => g.Id));
            Assert.Equal("m2,m1", Ids(ext.MenuItems[0].Modifiers, m => m.ModifierId));
        }

        /// <summary>
        /// The expected code of each value is its position in the declaration, e.g. IncentiveType
        /// ORDER is 2. The code one past the last value and the value 99 must both throw
        /// ArgumentException.
        /// </summary>
        private static void CheckCodes<T>(Func<int, T> toValue, Func<T, int> toCode) where T : struct, Enum
        {
            var values = Enum.GetValues<T>();
            for (int code = 0; code < values.Length; code++)
            {
                Assert.Equal(values[code], toValue(code));
                Assert.Equal(code, toCode(values[code]));
            }
            Assert.Throws<ArgumentException>(() => toValue(values.Length));
            Assert.Throws<ArgumentException>(() => toCode((T)Enum.ToObject(typeof(T), 99)));
        }

        [Fact]
        public void TypeCodesMapEachCodeBothWaysAndRejectUnknownOnes()
        {
            // Each Adapter.Convert overload is chosen by the delegate type Func<T, int>, one per
            // enum.
            CheckCodes<IncentiveType>(Adapter.ConvertIncentiveType, Adapter.Convert);
            CheckCodes<CalculationType>(Adapter.ConvertCalculationType, Adapter.Convert);
            CheckCodes<CompensationType>(Adapter.ConvertCompensationType, Adapter.Convert);
            CheckCodes<RevenueCalculationType>(Adapter.ConvertRevenueCalculationType, Adapter.Convert);
            CheckCodes<RevenueKpiType>(Adapter.ConvertRevenueKpiType, Adapter.Convert);
            CheckCodes<DistributionType>(Adapter.ConvertDistributionType, Adapter.Convert);
            CheckCodes<SearchType>(Adapter.ConvertSearchType, Adapter.Convert);
        }

        [Fact]
        public void DiscountPeriodBoundsAreMinutesSinceMidnight()
        {
            var time = new DateTime(2020, 1, 2, 9, 30, 45);
            // 9:30:45 gives 9 × 60 + 30 = 570; the 45 seconds are dropped.
            var minutes = 570;

            var info = Adapter.Convert(new ExternalDiscountInfo { Periods = [new() { TimePeriods = [new DateInterval(time, time)] }] });

            var period = info.discountPeriods.Single();
            Assert.Equal((minutes, minutes), (period.periodStarts.Single(), period.periodEnds.Single()));
            var back = Adapter.Convert(info).Periods.Single().TimePeriods.Single();
            // The bound comes back as today plus 570 minutes, not on 2 January 2020 and without
            // the seconds.
            Assert.Equal(DateTime.Today.AddMinutes(minutes), back.From);
        }

        [Fact]
        public void DiscountNotApplyingToCategoriesGoesOutAsIgnoredCategories()
        {
            // With the not-applying type, categories 5 and 7 are excluded from the discount rather
            // than discounted.
            var discount = new Discount { isCategorisedDiscount = MappingConst.CATEGORISED_DISCOUNT_NOT_APPLAY.Id, productCategories = [5, 7] };

            var ext = Adapter.Convert(new DiscountInfo { discounts = [discount] }).Discounts.Single();

            Assert.Equal(new[] { 5, 7 }, ext.IgnoredProductCategories);
            Assert.Null(ext.DiscountByCategory);
        }

        [Fact]
        public void CardsAreGroupedPerDiscountAndTaggedWithItOnTheWayBack()
        {
            // c1 and c3 belong to d1, c2 to d2, none to d3, and c4 names a discount that does not
            // exist.
            var ext = new ExternalDiscountInfo
            {
                Discounts = [Discount("d1", null), Discount("d2", null), Discount("d3", null)],
                DiscountCards = [Card("c1", "d1"), Card("c2", "d2"), Card("c3", "d1"), Card("c4", "unknown")]
            };

            var discounts = Adapter.Convert(ext).discounts;

            Assert.Equal("c1,c3", Ids(discounts[0].discountCards, c => c.cardNumber));
            // d3, which has no cards, is expected to get null rather than an empty list, and c4
            // appears under no discount.
            Assert.Equal(("c2", null), (discounts[1].discountCards.Single().cardNumber, discounts[2].discountCards));
            var back = Adapter.Convert(new DiscountInfo { discounts = discounts }).DiscountCards;
            // On the way back the cards follow the discount order (d1's c1 and c3, then d2's c2),
            // not the input order c1, c2, c3.
            Assert.Equal("c1:d1,c3:d1,c2:d2", Ids(back, c => c.CardNumber + ":" + c.DiscountId));
        }

        /// <summary>
        /// "2:Adams,1:Brown" sorts by last name to 2, 1; in "b:,a:Zed" user b has an empty last
        /// name, and the expected result is ordered by id: a, b.
        /// </summary>
        [Theory]
        [InlineData("2:Adams,1:Brown", "2,1")]
        [InlineData("b:,a:Zed", "a,b")]
        public void StaffByNameSortsByLastNameAndByIdWhereOneIsEmpty(string users, string expected)
        {
            var ext = new ExternalStaff("dep1");
            foreach (var user in users.Split(',').Select(u => u.Split(':')))
            {
                // Splitting "b:" gives "b" and an empty string, so LastName is empty, not null.
                ext.Users.Add(new() { Id = user[0], LastName = user[1] });
            }

            var staff = Adapter.Convert(ext, DateTime.Today, SORT_BY_NAME);

            Assert.Equal(expected, Ids(staff.employeeEnum, e => e.id));
        }
    }
}
