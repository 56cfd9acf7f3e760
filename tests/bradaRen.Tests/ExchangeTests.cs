/*
 * Tests the bradaRen exchange entry points. Sales sessions and time sheets are exported to the
 * folder an iLoader uses after InitForExportFromRMS. Staff, menu and sales files are serialized
 * into the default iLoader folder and imported from there. Each test builds input objects and
 * calls one entry point, then reads the files back with iLoader.LoadFile or checks the collections
 * of TransferServiceClientFactory's services and EntityManager.INSTANCE. Those services,
 * CafeSetup.INSTANCE and the folders are static state shared by all tests, so several tests clear
 * or refill them before acting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using braratroWelveDexInterface;
using Resto.Data;
using Resto.Framework.Core;
using Resto.Framework.Data;
using Xunit;

// The tests share the stand-in back office, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace bradaRen.Tests
{
    public class ExchangeTests
    {
        /// <summary>
        /// Fixed business day that session times, attendance hours and the date part of the import
        /// file names are built from. Changing it means changing the names passed to WriteImport
        /// too.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2026, 12, 13);

        /// <summary>
        /// A fresh iLoader's Folder is where imports are read from (see WriteImport). Calling
        /// InitForExportFromRMS first is what makes Folder the export location.
        /// </summary>
        private static string ExportFolder()
        {
            var loader = new iLoader();
            loader.InitForExportFromRMS();
            return loader.Folder;
        }

        /// <summary>
        /// Serializes data with XmlSerializer into the import folder, creating the folder if it is
        /// missing. File.Create truncates an existing file, so reruns leave one current copy.
        /// Returns the full path.
        /// </summary>
        private static string WriteImport<T>(string name, T data)
        {
            var folder = new iLoader().Folder;
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, data);
            }
            return path;
        }

        /// <summary>
        /// Every order gets the same numbers: Amount 2 at Price 60 gives PriceSum 120, a discount
        /// of 2 gives 118, and that 118 splits into tax 18 on a net of 100 at rate 20. The single
        /// payment of 118 matches the discounted sum.
        /// </summary>
        private static ExternalCafeSession NewSession(string departmentId, int exportNumber)
        {
            var session = new ExternalCafeSession(1, 5, Day.AddHours(9), Day.AddHours(23), "c1", "c2", new DateInfo(Day))
                {
                    DepartmentId = departmentId,
                    ExportSessionNumber = exportNumber
                };
            // Orders are added as number 2 then number 1, so a sorting export has to reorder them.
            // Order 1 opens at 11:00 and order 2 at 12:00.
            foreach (var number in new[] { 2, 1 })
            {
                var order = new ExternalOrder { Number = number, DateTimeOpened = Day.AddHours(10 + number), DateTimeClosed = Day.AddHours(12) };
                order.Items.Add(new ExternalOrderItem { DishId = Guid.NewGuid(), Amount = 2, Price = 60, PriceSum = 120, SumWithDiscount = 118, NdsSum = 18 });
                order.Payments.Add(new ExternalOrderPayment { PaymentTypeId = 3, Sum = 118 });
                // Both fiscal maps are keyed by the rate 20. Tax 18 plus net 100 is the gross 118
                // asserted after export.
                order.FiscalNdsSum[20m] = 18;
                order.FiscalNdsNet[20m] = 100;
                order.OrderCorrections.Add(new ExternalOrderDiscount { DiscountId = "d1", DiscountSum = 2, CardNumber = "777" });
                session.Orders.Add(order);
            }
            session.PayIns.Add(new ExternalPayInOut(Day.AddHours(9), 1000));
            // The pay-out goes in as -500 but is asserted as 500 after export and after import, so
            // the sign is dropped on the way out.
            session.PayOuts.Add(new ExternalPayInOut(Day.AddHours(22), -500));
            return session;
        }

        /// <summary>
        /// The list overload writes one SALES_&lt;department&gt;_&lt;export number&gt;.xml per
        /// session.
        /// </summary>
        [Fact]
        public void ExportOperationalDayWritesOneSalesFilePerSession()
        {
            var sessions = new List<ExternalCafeSession> { NewSession("e1", 1), NewSession("e1", 2) };

            Assert.True(bradaRen.ExportOperationalDayWithOneSession(null, sessions, SaleSortMode.SORT_NUMBER));

            Assert.True(File.Exists(Path.Combine(ExportFolder(), "SALES_e1_1.xml")));
            var sales = iLoader.LoadFile<Sales>(Path.Combine(ExportFolder(), "SALES_e1_2.xml"));
            var cashSession = Assert.Single(sales.cashSession);
            // SORT_NUMBER puts the orders back in order 1, 2, although NewSession added order 2
            // first.
            Assert.Equal(new[] { 1, 2 }, cashSession.order.Select(o => o.orderId));
            var order = cashSession.order[0];
            // realPrice carries the item's SumWithDiscount (118), not Price 60 or PriceSum 120.
            Assert.Equal(118, Assert.Single(order.dish).realPrice);
            Assert.Equal(3, Assert.Single(order.payment).paymentTypeId);
            // gross is FiscalNdsSum 18 plus FiscalNdsNet 100.
            Assert.Equal(118, Assert.Single(order.taxes).gross);
            Assert.Equal("777", Assert.Single(order.discounts).cardNumber);
            Assert.Equal(1000, Assert.Single(cashSession.payIn).sum);
            Assert.Equal(500, Assert.Single(cashSession.payOut).sum);

            // An order without fiscal tax sums is exported without taxes in a sorting mode.
            var noTaxes = NewSession("e1", 4);
            // Orders[0] is order number 2. After sorting it lands at index 1, which is why
            // order[1] is checked below.
            noTaxes.Orders[0].FiscalNdsSum = null;
            Assert.True(bradaRen.ExportOperationalDayWithOneSession(null, noTaxes, SaleSortMode.SORT_NUMBER));
            Assert.Empty(iLoader.LoadFile<Sales>(Path.Combine(ExportFolder(), "SALES_e1_4.xml")).cashSession[0].order[1].taxes);
        }

        [Fact]
        public void ExportOperationalDayFailsOnNullAndWhenAnySessionIsNotSaved()
        {
            // The casts pick the single-session and list overloads, and both return false for
            // null.
            Assert.False(bradaRen.ExportOperationalDayWithOneSession(null, (ExternalCafeSession)null, SaleSortMode.NOT_SORT));
            Assert.False(bradaRen.ExportOperationalDayWithOneSession(null, (IList<ExternalCafeSession>)null, SaleSortMode.NOT_SORT));

            // The first session's outlet names a folder that does not exist, so its file can't be written.
            var sessions = new List<ExternalCafeSession> { NewSession("no/such", 3), NewSession("e2", 3) };

            // The whole list reports false, yet the second session's file is still written, so one
            // failed session does not stop the later ones.
            Assert.False(bradaRen.ExportOperationalDayWithOneSession(null, sessions, SaleSortMode.NOT_SORT));
            Assert.True(File.Exists(Path.Combine(ExportFolder(), "SALES_e2_3.xml")));
        }

        [Fact]
        public void ExportTimeSheetAsksForTheBusinessDayAndWritesOneFilePerOutlet()
        {
            // With the day starting at 03:00, u3's attendance from 02:00 belongs to the previous
            // business day and must be left out of this day's sheet.
            CafeSetup.INSTANCE.BusinessDateSettings.DayStartTime = new TimeOnly(3, 0);
            // ExportTimeSheetToCUT reads attendances from this shared export service, so the
            // collection is cleared to keep data from other runs out.
            var attendances = TransferServiceClientFactory.ExportService.Attendances;
            attendances.Clear();
            attendances.Add(new ExternalEmployeeAttendance { EmployeeId = "u1", PointOfSaleId = "t1", TimeFrom = Day.AddHours(9), TimeTo = Day.AddHours(18), ActualTimeFrom = Day.AddHours(9), ActualTimeTo = Day.AddHours(17) });
            attendances.Add(new ExternalEmployeeAttendance { EmployeeId = "u2", PointOfSaleId = "t2", TimeFrom = Day.AddHours(10), TimeTo = Day.AddHours(20) });
            // Before the day start: it belongs to the day before.
            attendances.Add(new ExternalEmployeeAttendance { EmployeeId = "u3", PointOfSaleId = "t1", TimeFrom = Day.AddHours(2), TimeTo = Day.AddHours(4) });

            // The last argument, 9, becomes the export number in each TIMESHEET_<point of
            // sale>_9.xml name.
            Assert.True(bradaRen.ExportTimeSheetToCUT(Day, Day, new ClientInfo(), 9));

            var sheet = iLoader.LoadFile<EmployeesTimeSheet>(Path.Combine(ExportFolder(), "TIMESHEET_t1_9.xml"));
            // Only u1 is in t1's sheet, because u3 was filtered out by the day-start rule.
            var employee = Assert.Single(sheet.employeeEnum);
            Assert.Equal("u1", employee.employeeId);
            // actual takes ActualTimeTo (17:00) while approved takes the planned TimeTo (18:00).
            Assert.Equal(Day.AddHours(17), Assert.Single(employee.actual).to);
            Assert.Equal(Day.AddHours(18), Assert.Single(employee.approved).to);
            Assert.True(File.Exists(Path.Combine(ExportFolder(), "TIMESHEET_t2_9.xml")));
        }

        [Fact]
        public void ExportGivenTimeSheetMergesAnEmployeesRecordsAndRejectsNull()
        {
            // A null sheet returns false without writing anything.
            Assert.False(bradaRen.ExportTimeSheetToCUT(null, null, 4));
            var extSheet = new ExternalTimeSheet();
            // Two records of the same employee and point of sale are merged into one employee
            // entry with two actual intervals.
            extSheet.Employees.Add(new ExternalEmployeeAttendance { EmployeeId = "u1", PointOfSaleId = "t3", ActualTimeFrom = Day.AddHours(8), ActualTimeTo = Day.AddHours(12) });
            extSheet.Employees.Add(new ExternalEmployeeAttendance { EmployeeId = "u1", PointOfSaleId = "t3", ActualTimeFrom = Day.AddHours(13), ActualTimeTo = Day.AddHours(17) });

            Assert.True(bradaRen.ExportTimeSheetToCUT(null, extSheet, 4));

            var sheet = iLoader.LoadFile<EmployeesTimeSheet>(Path.Combine(ExportFolder(), "TIMESHEET_t3_4.xml"));
            Assert.Equal(2, Assert.Single(sheet.employeeEnum).actual.Count);
        }

        [Fact]
        public void ImportStaffHandsTheFileToTheImportService()
        {
            var service = TransferServiceClientFactory.ImportService;
            var usersBefore = service.Users.Count;
            // No STAFF file exists for z0, so the import returns false and adds no users.
            Assert.False(bradaRen.ImportStaffFromZUP(Day, "z0", false));
            Assert.Equal(usersBefore, service.Users.Count);
            // The name has the form STAFF_<point of sale>_<Day as year-month-day digits>.xml,
            // which is what ImportStaffFromZUP looks for given Day and z1.
            WriteImport("STAFF_z1_20261213.xml", new Staff
                {
                    pointOfSaleId = "z1",
                    employeeEnum = new List<EmployeeStaffInfo> { new EmployeeStaffInfo { id = "emp1", lastName = "Иванов", role = 4 } },
                    roleEnum = new List<RoleInfo> { new RoleInfo { id = 4, name = "Повар" } },
                    departmentEnum = new List<DepartmentInfo> { new DepartmentInfo { id = "z1dep" } }
                });

            Assert.True(bradaRen.ImportStaffFromZUP(Day, "z1", false));

            // The integer role 4 from the file reaches the service as the string RoleId "4".
            Assert.Equal("4", service.Users.Single(u => u.Id == "emp1").RoleId);
            Assert.Contains(service.Roles, r => r.Name == "Повар");
            Assert.Contains(service.Departments, d => d.Id == "z1dep");
        }

        [Fact]
        public void ImportMenuConvertsTheFileAndHandsItToTheImportService()
        {
            // ImportKUTMenu returns the converted menu, or null when no file exists.
            // ImportMenuFromKUT reports the same case as false.
            Assert.Null(bradaRen.ImportKUTMenu(null, Day, "k0", false));
            Assert.False(bradaRen.ImportMenuFromKUT(Day, "k0", false));
            WriteImport("MENU_k1_20261213.xml", new Menu
                {
                    pointOfSaleId = "k1",
                    nomenclature = new Nomenclature { menuItemEnum = new List<MenuItem> { new MenuItem { menuItemId = "i1", name = "Борщ", price = 250 } } }
                });

            Assert.Equal(250, Assert.Single(bradaRen.ImportKUTMenu(null, Day, "k1", false).MenuItems).Price);
            Assert.True(bradaRen.ImportMenuFromKUT(Day, "k1", false));
            // The imported menu is handed to the import service under the file's pointOfSaleId as
            // DepartmentId.
            Assert.Contains(TransferServiceClientFactory.ImportService.Menus, m => m.DepartmentId == "k1");
        }

        [Fact]
        public void ImportSalesReadsTheExportedDayAsSessionsOfTheSection()
        {
            // Sales import reads from the import folder, so a real export is produced first and
            // then copied there. Overwrite is on so reruns replace the copy.
            var loader = new iLoader();
            loader.InitForExportFromRMS();
            Assert.True(bradaRen.ExportOperationalDayWithOneSession(loader, NewSession("s1", 6), SaleSortMode.SORT_NUMBER));
            Directory.CreateDirectory(new iLoader().Folder);
            File.Copy(Path.Combine(loader.Folder, "SALES_s1_6.xml"), Path.Combine(new iLoader().Folder, "SALES_s1_6.xml"), true);

            // 6 is the export number in the file name, "s1" the department, and 42 the section id
            // stamped on every imported order.
            var session = Assert.Single(bradaRen.ImportSalesFromKUT(null, 6, "s1", false, 42));

            Assert.Equal("s1", session.DepartmentId);
            Assert.Equal(new[] { 1, 2 }, session.Orders.Select(o => o.Number));
            Assert.All(session.Orders, o => Assert.Equal(42, o.RestaurantSectionId));
            var order = session.Orders[0];
            // Each item's NdsNet comes from the order's FiscalNdsNet value of 100.
            Assert.Equal(100, Assert.Single(order.Items).NdsNet);
            Assert.Equal(118, Assert.Single(order.Payments).Sum);
            Assert.Equal("777", ((ExternalOrderDiscount)Assert.Single(order.OrderCorrections)).CardNumber);
            Assert.Equal(500, Assert.Single(session.PayOuts).Sum);
            // No file exists for s0, so the import returns null rather than an empty list.
            Assert.Null(bradaRen.ImportSalesFromKUT(null, 6, "s0", false, 42));
        }

        [Fact]
        public void ImportSalesTakesTheDepartmentsSectionOrTheFirstNotDeletedOne()
        {
            // A minimal Sales with empty lists, enough to produce one session with one order.
            var sales = new Sales { cashSession = new List<CashSession> { new CashSession { order = new List<Order> { new Order { dish = new List<Dish>(), payment = new List<Payment>() } }, payIn = new List<PayInOut>(), payOut = new List<PayInOut>() } } };
            // Only the two sections added here exist, so the fallback choice below is predictable.
            EntityManager.INSTANCE.Entities.Clear();
            EntityManager.INSTANCE.Entities.Add(new RestaurantSection { LocalId = 1, Deleted = true });
            EntityManager.INSTANCE.Entities.Add(new RestaurantSection { LocalId = 2 });

            var department = new Department { Section = new RestaurantSection { LocalId = 7 } };
            // A department with its own section supplies that section's LocalId, 7.
            Assert.Equal(7, bradaRen.ImportSalesFromKUT(sales, department)[0].Orders[0].RestaurantSectionId);
            // Without a department, the first section that is not deleted is used: LocalId 2,
            // skipping the deleted 1.
            Assert.Equal(2, bradaRen.ImportSalesFromKUT(sales, null)[0].Orders[0].RestaurantSectionId);
            Assert.Null(bradaRen.ImportSalesFromKUT(null, department));
        }

        [Fact]
        public void EmergencyAndNormalFilesOfOneDayAreTwoFiles()
        {
            var loader = new iLoader();
            loader.InitForExportFromRMS();

            // The final flag marks the emergency file. The same day 8 and outlet m1 yield two
            // separate files, and each load returns its own businessDayNumber.
            Assert.True(loader.SaveFile(8, "m1", new Sales { businessDayNumber = 1 }, false));
            Assert.True(loader.SaveFile(8, "m1", new Sales { businessDayNumber = 2 }, true));

            Assert.Equal(1, loader.LoadFile<Sales>(8, "m1", false).businessDayNumber);
            Assert.Equal(2, loader.LoadFile<Sales>(8, "m1", true).businessDayNumber);
        }
    }
}
