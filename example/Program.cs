// The back office's part: fill the host stand-ins, export a day and a time sheet, import the
// files that the accounting side left in the import folder, and validate one of them.
using System;
using System.IO;
using System.Linq;
using braratroWelveDexInterface;
using bradaRen;
using Resto.Data;
using Resto.Framework.Core;
using Resto.Framework.Data;

const string pointOfSaleId = "dep1";
const int dayNumber = 7;
var day = new DateTime(2026, 12, 13);

// The host's state: a restaurant section, the day-start time and the staff's attendances.
EntityManager.INSTANCE.Entities.Add(new RestaurantSection { LocalId = 1 });
CafeSetup.INSTANCE.BusinessDateSettings.DayStartTime = new TimeOnly(6, 0);
var attendances = TransferServiceClientFactory.ExportService.Attendances;
attendances.Add(Attendance("e1", "101", day.AddHours(9), day.AddHours(17)));
attendances.Add(Attendance("e2", "102", day.AddHours(12), day.AddHours(23)));

// 1. One operational day with one cash session and two orders, written to the export folder.
var session = new ExternalCafeSession(1, 1, day.AddHours(9), day.AddHours(23), "e1", "e1", new DateInfo(day))
{
    DepartmentId = pointOfSaleId,
    ExportSessionNumber = dayNumber
};
session.Orders.Add(NewOrder(1, day.AddHours(12), "Borscht", 1, 350m, 1));
session.Orders.Add(NewOrder(2, day.AddHours(13), "Solyanka", 2, 420m, 2));
var exportLoader = new iLoader();
exportLoader.InitForExportFromRMS();
var exported = bradaRen.bradaRen.ExportOperationalDayWithOneSession(exportLoader, session, SaleSortMode.SORT_NUMBER);
var salesFile = $"SALES_{pointOfSaleId}_{dayNumber}.xml";
var salesBack = iLoader.LoadFile<Sales>(Path.Combine(exportLoader.Folder, salesFile));
Console.WriteLine($"1. export operational day: {exported}, wrote Export/{salesFile} "
                  + $"(orders: {salesBack.cashSession.Sum(s => s.order.Count)})");

// 2. The time sheet of that business day (from 06:00), read from the stand-in export service.
var sheetExported = bradaRen.bradaRen.ExportTimeSheetToCUT(day, day.AddDays(1), new ClientInfo(), dayNumber);
var sheetFile = $"TIMESHEET_{pointOfSaleId}_{dayNumber}.xml";
var sheetBack = iLoader.LoadFile<EmployeesTimeSheet>(Path.Combine(exportLoader.Folder, sheetFile));
Console.WriteLine($"2. export time sheet: {sheetExported}, wrote Export/{sheetFile} "
                  + $"(employees: {sheetBack.employeeEnum.Count})");

// 3-5. The staff, menu and sales files in the import folder (example/Import, copied by the build).
var importService = TransferServiceClientFactory.ImportService;
var staffImported = bradaRen.bradaRen.ImportStaffFromZUP(day, pointOfSaleId, false);
Console.WriteLine($"3. import staff: {staffImported}, server received users: {importService.Users.Count}, "
                  + $"departments: {importService.Departments.Count}, roles: {importService.Roles.Count}");

var menuImported = bradaRen.bradaRen.ImportMenuFromKUT(day, pointOfSaleId, false);
var menu = importService.Menus.Last();
Console.WriteLine($"4. import menu: {menuImported}, server received menus: {importService.Menus.Count} "
                  + $"(groups: {menu.MenuGroups.Count}, items: {menu.MenuItems.Count})");

var sales = new iLoader().LoadFile<Sales>(dayNumber, pointOfSaleId, false);
var sessions = bradaRen.bradaRen.ImportSalesFromKUT(sales, new Department());
Console.WriteLine($"5. import sales: sessions: {sessions.Count}, orders: {sessions.Sum(s => s.Orders.Count)}, "
                  + $"restaurant section: {sessions[0].Orders[0].RestaurantSectionId}");

// 6. Validate the staff file before it would be imported.
var staffFile = new FileItem
{
    FileType = FileType.STAFF,
    FullPath = Path.Combine(new iLoader().Folder, $"STAFF_{pointOfSaleId}_{day:yyyyMMdd}.xml")
};
var valid = ValidateFile.PerformValidation(staffFile, out var error, out var warning);
Console.WriteLine($"6. validate {Path.GetFileName(staffFile.FullPath)}: {valid}, "
                  + $"error: \"{error}\", warning: \"{warning}\"");

static ExternalEmployeeAttendance Attendance(string employeeId, string code, DateTime from, DateTime to)
{
    return new ExternalEmployeeAttendance
    {
        EmployeeId = employeeId,
        EmployeeCode = code,
        PointOfSaleId = pointOfSaleId,
        TimeFrom = from,
        TimeTo = to,
        ActualTimeFrom = from.AddMinutes(5),
        ActualTimeTo = to
    };
}

static ExternalOrder NewOrder(int number, DateTime opened, string dish, decimal amount, decimal price, int paymentTypeId)
{
    var order = new ExternalOrder
    {
        Number = number,
        DateTimeOpened = opened,
        DateTimeClosed = opened.AddMinutes(40),
        TableNumberStr = number.ToString(),
        WaiterId = "e2",
        CashierId = "e1"
    };
    order.Items.Add(new ExternalOrderItem
    {
        DishId = Guid.NewGuid(),
        ProductName = dish,
        Amount = amount,
        Price = price,
        PriceSum = amount * price,
        SumWithDiscount = amount * price
    });
    order.Payments.Add(new ExternalOrderPayment { PaymentTypeId = paymentTypeId, Sum = amount * price });
    return order;
}
