/*
 * Converts sales, timesheet, staff and menu data between the program's external transfer objects
 * and the file objects that iLoader saves and loads. Export paths turn each ExternalCafeSession
 * into a Sales archive holding one cash session, and turn ExternalTimeSheet rows into one
 * EmployeesTimeSheet per point of sale, then write them with iLoader.SaveFile. Import paths load a
 * file with iLoader.LoadFile and convert it through Adapter or by direct field mapping. They then
 * either pass the result synchronously to the ImportService or return ExternalCafeSession lists to
 * the caller. Each public method that takes an iLoader makes a new one when given null, and only
 * the export paths call InitForExportFromRMS on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using braratroWelveDexInterface;
using Resto.Common.Extensions;
using Resto.Data;
using Resto.Framework.Attributes.JetBrains;
using Resto.Framework.Core;
using Resto.Framework.Common;
using Resto.Framework.Data;

namespace bradaRen
{
    /// <summary>
    /// Stateless entry points. The only field is the static logger, so nothing carries over between
    /// calls.
    /// </summary>
    public static class bradaRen
    {
        private static readonly LogWrapper logWrapper = new LogWrapper(typeof(bradaRen));

        /// <summary>
        /// Each session is written as its own operational-day archive. A null list returns false
        /// and an empty list returns true. Otherwise every session is exported, and the result is
        /// false when any of them was not saved.
        /// </summary>
        public static bool ExportOperationalDayWithOneSession([CanBeNull] iLoader externalLoader,
                                                       [CanBeNull] IList<ExternalCafeSession> sessions,
                                                       SaleSortMode sortMode)
        {
            if (sessions == null)
                return false;
            
            // The loader argument is passed on unchanged, so with a null loader each session
            // creates and initializes its own iLoader.
            var result = true;
            // рассматривается случай, когда одна сессия - один операционный день
            // поэтому архив с операционным днем будет формироваться "по сессионно"
            foreach (var session in sessions)
                if (!ExportOperationalDayWithOneSession(externalLoader, session, sortMode))
                    result = false;

            return result;
        }

        /// <summary>
        /// Builds a Sales header from the session's operational-day fields, adds one CashSession
        /// produced by FillCafeSession, and saves it under the session number and department id.
        /// The result is whatever SaveFile reports.
        /// </summary>
        public static bool ExportOperationalDayWithOneSession([CanBeNull] iLoader externalLoader,
                                                              [CanBeNull] ExternalCafeSession session,
                                                              SaleSortMode sortMode )
        {
            if (session == null)
                return false;

            // инфа об операционном дне берется из переданной сессии
            Sales sales = new Sales
                {
                    pointOfSaleId = session.DepartmentId,
                    businessDayNumber = session.ExportSessionNumber.GetValueOrFakeDefault(),
                    businessDate = session.OperDay.ToDateTime(),
                    businessDateTimeOpen = session.DateTimeOpened.GetValueOrFakeDefault(),
                    businessDateTimeClose = session.DateTimeClosed.GetValueOrFakeDefault(),
                    businessDateOpenManagerId = session.CashierOpenedId,
                    businessDateCloseManagerId = session.CashierClosedId,
                };
            
            if (sales.cashSession == null)
            {
                sales.cashSession = new List<CashSession>();
            }
            // FillCafeSession must run before the SaveFile call below: it replaces a null
            // DepartmentId with an empty string, so SaveFile receives "" rather than null. The
            // pointOfSaleId already copied into the Sales header keeps the original value.
            sales.cashSession.Add(FillCafeSession(session, sortMode));
            // Export loaders get InitForExportFromRMS. The import methods below create a loader
            // without that call.
            if (externalLoader == null)
            {
                externalLoader = new iLoader();
                externalLoader.InitForExportFromRMS();
            }
            return externalLoader.SaveFile(sales.businessDayNumber, session.DepartmentId, sales, false);
        }

        /// <summary>
        /// Maps a session with its orders, dishes, payments, taxes, discounts, pay-ins and pay-outs
        /// into a CashSession. Nullable values are unwrapped with GetValueOrFakeDefault. Unless
        /// sortMode is NOT_SORT, dishes, payments, taxes and orders are sorted. Pay-ins and
        /// pay-outs are mapped inside the same block as orders, so a session whose Orders is null
        /// yields a CashSession without them.
        /// </summary>
        private static CashSession FillCafeSession(ExternalCafeSession session, SaleSortMode sortMode)
        {
            // This writes back into the caller's session object, so the change stays visible after
            // the export.
            if (session.DepartmentId == null)
            {
                session.DepartmentId = string.Empty; // чтобы сформировалось имя файла
            }
            CashSession braratroCashSession = new CashSession
                {
                    cashRegisterId = session.CashRegisterSerial,
                    cashRegisterNumber = session.CashRegisterNumber,
                    cashSessionId = session.SessionNumber,
                    cashRegisterSessionId = session.SessionFiscalNumber.GetValueOrFakeDefault(),
                    cashRegisterSessionDateTimeOpen = session.DateTimeOpened.GetValueOrFakeDefault(),
                    cashRegisterSessionDateTimeClose = session.DateTimeClosed.GetValueOrFakeDefault(),
                    cashierIdSessionOpen = session.CashierOpenedId,
                    cashierIdSessionClose = session.CashierClosedId,
                    nativeId = session.NativeId?.ToString(),
                    mergeSession = session.MergeSession
                };

            if (session.Orders != null)
            {
                // The list is created only when the new object has none, so the orders below are
                // appended either way.
                if (braratroCashSession.order == null)
                    braratroCashSession.order = new List<Order>();
                foreach (var extOrder in session.Orders)
                {
                    // Cashier and waiter detail objects go through Adapter.Convert, and the plain
                    // id fields are copied alongside them.
                    Order order = new Order
                        {
                            orderId = extOrder.Number,
                            orderOpenDateTime = extOrder.DateTimeOpened.GetValueOrFakeDefault(),
                            orderCloseDateTime = extOrder.DateTimeClosed.GetValueOrFakeDefault(),
                            tableId = extOrder.TableNumberStr,
                            waiterId = extOrder.WaiterId,
                            cashierId = extOrder.CashierId,
                            restaurantSectionName = extOrder.RestaurantSectionName,
                            isDelivery = extOrder.IsDeliveryOrder,
                            cashier = Adapter.Convert(extOrder.Cashier),
                            waiter = Adapter.Convert(extOrder.Waiter)
                        };

                    if (extOrder.Items != null)
                    {
                        if (order.dish == null)
                            order.dish = new List<Dish>();
                        foreach (var extDish in extOrder.Items)
                        {
                            Dish dish = new Dish
                                {
                                    dishId = extDish.DishId,
                                    amount = extDish.Amount.GetValueOrFakeDefault(),
                                    price = extDish.Price.GetValueOrFakeDefault(),
                                    priceSum = extDish.PriceSum.GetValueOrFakeDefault(),
                                    realPrice = extDish.SumWithDiscount.GetValueOrFakeDefault(),
                                    removalId = extDish.RemovalId,
                                    valueAddedTax = extDish.SoldWishNds,
                                    ndsSum = extDish.NdsSum,
                                    ndsNet = extDish.NdsNet,
                                    ndsSumFiscal = extDish.NdsSumFiscal,
                                    itemNumber = extDish.ItemNumber,
                                    storno = extDish.Storno,
                                    soldWithItemNumber = extDish.SoldWithItemNumber,
                                    productAccountingCategory = extDish.ProductAccountingCategory,
                                    article = extDish.ProductCode,
                                    productName = extDish.ProductName,  
                                    cookingPlaceTypeName = extDish.CookingPlaceTypeName,
                                    soldWithDishId = extDish.SoldWithDishId.GetValueOrFakeDefault()
                                };
                            order.dish.Add(dish);
                        }

                        // сортировка блюд в заказе по идентификатору блюда
                        if (sortMode != SaleSortMode.NOT_SORT)
                        {
                            // In every sort mode except NOT_SORT, dishes are ordered by dish
                            // id.
                            order.dish.Sort(
                                    delegate(Dish p1, Dish p2)
                                    {
                                        // Ascending by dishId. List.Sort is not stable, so dishes
                                        // with equal ids may end up in either relative order.
                                        return p1.dishId.CompareTo(p2.dishId);
                                    }
                                    );
                        }
                    }

                    if (extOrder.Payments != null)
                    {
                        if (order.payment == null)
                            order.payment = new List<Payment>();
                        foreach (var extPayment in extOrder.Payments)
                        {
                            // voucherAmount stays null when VouchersNum is null. Otherwise the
                            // count is widened to decimal, for example 3 becomes 3m.
                            Payment payment = new Payment
                                {
                                    paymentTypeId = extPayment.PaymentTypeId,
                                    refund = extPayment.IsRefund.GetValueOrFakeDefault(),
                                    sum = extPayment.Sum.GetValueOrFakeDefault(),
                                    paymentInfo = new PaymentInfo
                                        {
                                            creditCardName = extPayment.CreditCardName,
                                            reason = extPayment.Reason,
                                            counterpartId = extPayment.CounterpartId,
                                            counterpart = Adapter.Convert(extPayment.Counterpart),
                                            voucherNominal = extPayment.Nominal,
                                            voucherAmount = extPayment.VouchersNum == null
                                                                ? (decimal?)null
                                                                : Convert.ToDecimal(extPayment.VouchersNum)
                                        }
                                }
                                ;
                            order.payment.Add(payment);
                        }

                        if (sortMode != SaleSortMode.NOT_SORT)
                        {
                            // Payments are ordered ascending by paymentTypeId in every mode except
                            // NOT_SORT.
                            order.payment.Sort(
                                delegate(Payment p1, Payment p2)
                                {
                                    return p1.paymentTypeId.CompareTo(p2.paymentTypeId);
                                }
                            );
                        }
                    }

                    // Every rate key in FiscalNdsSum must also be present in FiscalNdsNet, because
                    // the net amount is read by the same key.
                    if (extOrder.FiscalNdsSum != null)
                    {
                        if (order.taxes == null)
                            order.taxes = new List<TaxInfo>(extOrder.FiscalNdsSum.Count);

                        foreach (var vatValue in extOrder.FiscalNdsSum)
                        {
                            // The fourth argument is net plus tax. For example, a net of 100 and a
                            // tax of 20 give 120.
                            TaxInfo taxinfo = new TaxInfo(vatValue.Key,
                                                          extOrder.FiscalNdsNet[vatValue.Key],
                                                          vatValue.Value,
                                                          extOrder.FiscalNdsNet[vatValue.Key] + vatValue.Value);
                            order.taxes.Add(taxinfo);

                        }
                    }

                    if (extOrder.OrderCorrections != null)
                    {
                        // Unlike the other lists, the discount list is always replaced, not
                        // null-checked.
                        order.discounts = new List<OrderDiscount>();
                        foreach (var discount in extOrder.OrderCorrections)
                        {
                            // Only corrections that are ExternalOrderDiscount instances carry a
                            // card number. Any other correction type exports a null cardNumber.
                            var ext = discount as ExternalOrderDiscount;
                            OrderDiscount d = new OrderDiscount
                                {
                                    cardNumber = ext?.CardNumber,
                                    discountId = discount.DiscountId,
                                    discountSum = discount.DiscountSum.GetValueOrFakeDefault(),
                                    discountValue = discount.DiscountValue.GetValueOrFakeDefault(),
                                    discountType = discount.DiscountType
                                };
                            order.discounts.Add(d);
                        }
                    }
                    // сортировка налогов по ставке
                    if (sortMode != SaleSortMode.NOT_SORT)
                    {
                        // The null-conditional call skips sorting when the order has no tax list.
                        // Otherwise taxes are ordered ascending by vat.
                        order.taxes?.Sort(
                                delegate(TaxInfo p1, TaxInfo p2)
                                {
                                    return p1.vat.CompareTo(p2.vat);
                                }
                        );
                    }
                    braratroCashSession.order.Add(order);

                    //сортировка заказов в операционном дне по времени (или номеру заказа)
                    if (sortMode != SaleSortMode.NOT_SORT)
                    {
                        // The whole order list is re-sorted after each order is added, so after
                        // the last order the list is fully ordered by the mode. SORT_OPEN_TIME
                        // uses open time, SORT_CLOSE_TIME uses close time, and any other sorting
                        // mode uses orderId.
                        braratroCashSession.order.Sort(
                            delegate(Order p1, Order p2)
                            {
                                if (sortMode == SaleSortMode.SORT_OPEN_TIME)
                                    return p1.orderOpenDateTime.CompareTo(p2.orderOpenDateTime);
                                if (sortMode == SaleSortMode.SORT_CLOSE_TIME)
                                    return p1.orderCloseDateTime.CompareTo(p2.orderCloseDateTime);
                                return p1.orderId.CompareTo(p2.orderId);
                            }                            
                        );
                        
                    }
                }

                if (session.PayIns != null)
                {
                    if (braratroCashSession.payIn == null)
                        braratroCashSession.payIn = new List<PayInOut>(session.PayIns.Count);
                    foreach (var externalPayIn in session.PayIns)
                    {
                        PayInOut payIn = new PayInOut(externalPayIn.PayDateTime.GetValueOrFakeDefault(), externalPayIn.Sum.GetValueOrFakeDefault());
                        braratroCashSession.payIn.Add(payIn);
                    }
                }

                if (session.PayOuts != null)
                {
                    if (braratroCashSession.payOut == null)
                        braratroCashSession.payOut = new List<PayInOut>(session.PayOuts.Count);
                    foreach (var externalPayOut in session.PayOuts)
                    {
                        // Pay-outs are stored as absolute values, so a sum of -500 is written as
                        // 500. The import side copies sums unchanged, so such a pay-out comes back
                        // as 500.
                        PayInOut payOut = new PayInOut(externalPayOut.PayDateTime.GetValueOrFakeDefault(),
                                                       Math.Abs(externalPayOut.Sum.GetValueOrFakeDefault()));
                        braratroCashSession.payOut.Add(payOut);
                    }
                }
            }

            return braratroCashSession;
        }

        /// <summary>
        /// Moves from to the business day start. The date part is kept and DayStartTime is added,
        /// so 10:15 with a 06:00 start becomes 06:00 of the same day. The attendances are then
        /// fetched synchronously and exported with a new loader.
        /// </summary>
        public static bool ExportTimeSheetToCUT(DateTime from, DateTime to, ClientInfo clientInfo, int exportNumber)
        {
            from = from.Date.Add(CafeSetup.INSTANCE.BusinessDateSettings.DayStartTime.ToTimeSpan());
            var extTimeSheet = TransferServiceClientFactory.ExportService.ExportEmployeeAttendancesByDate(from, true, clientInfo).CallSync();
            return ExportTimeSheetToCUT(null, extTimeSheet, exportNumber);
        }

        /// <summary>
        /// Groups attendance rows by point of sale, giving one EmployeesTimeSheet per point and one
        /// EmployeeAttendancesInfo per employee within it. It then saves one file per point. Saving
        /// continues after a failed save, and the result is false if any save failed.
        /// </summary>
        public static bool ExportTimeSheetToCUT([CanBeNull] iLoader externalLoader, [CanBeNull] ExternalTimeSheet extTimeSheet, int exportNumber)
        {
            if (extTimeSheet == null)
                return false;

            // The two dictionaries are filled together with the same keys: point-of-sale id, with
            // null mapped to "". This keeps each sheet paired with its employee index.
            var timeSheetsByPointOfSale = new Dictionary<string, EmployeesTimeSheet>();
            var attendancesByIds = new Dictionary<string, Dictionary<string, EmployeeAttendancesInfo>>();
            foreach (var extAttendance in extTimeSheet.Employees)
            {
                var timeSheet = InitTimeSheetForPointOfSale(extTimeSheet, timeSheetsByPointOfSale, extAttendance, attendancesByIds);
                // Every sheet gets the same exportNumber, which is later passed to SaveFile as the
                // file number.
                timeSheet.businessDayNumber = exportNumber;

                // The lookup must use the same null-to-empty rule as InitTimeSheetForPointOfSale,
                // or the inner dictionary created there would not be found.
                var attendancesById = attendancesByIds[timeSheet.PointOfSaleId ?? ""];
                var attendancesInfo = InitAttendancesInfoForEmployeeId(extAttendance, timeSheet, attendancesById);

                // An interval is recorded only when both of its ends are present. A row with only
                // a start or only an end adds nothing to the actual list, and the approved list
                // below follows the same rule.
                var actual = extAttendance.ActualTimeTo != null && extAttendance.ActualTimeFrom != null ? new EmployeeAttendance(extAttendance.ActualTimeFrom.GetValueOrFakeDefault(), extAttendance.ActualTimeTo.GetValueOrFakeDefault(), extAttendance.Comment) : null;
                if (actual != null)
                    attendancesInfo.actual.Add(actual);

                var approved = extAttendance.TimeTo != null && extAttendance.TimeFrom != null ? new EmployeeAttendance(extAttendance.TimeFrom.GetValueOrFakeDefault(), extAttendance.TimeTo.GetValueOrFakeDefault(), extAttendance.Comment) : null;
                if (approved != null)
                    attendancesInfo.approved.Add(approved);
            }

            if (externalLoader == null)
            {
                externalLoader = new iLoader();
                externalLoader.InitForExportFromRMS();
            }
            var success = true;
            foreach (var sheet in timeSheetsByPointOfSale)
            {
                // sheet.Key is "" for rows without a point of sale, so those rows are saved under
                // an empty id.
                if (!externalLoader.SaveFile(sheet.Value.businessDayNumber, sheet.Key, sheet.Value, false))
                {
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Returns the one info object per employee within a sheet, creating it on the first row
        /// for that employee. Later rows for the same employee append their intervals to it.
        /// EmployeeId must not be null, because Dictionary rejects null keys.
        /// </summary>
        private static EmployeeAttendancesInfo InitAttendancesInfoForEmployeeId(ExternalEmployeeAttendance extAttendance,
                                                                                EmployeesTimeSheet timeSheet,
                                                                                Dictionary<string, EmployeeAttendancesInfo> attendancesById)
        {
            if (!attendancesById.ContainsKey(extAttendance.EmployeeId))
            {
                var info = new EmployeeAttendancesInfo(extAttendance.EmployeeId,
                                                       extAttendance.EmployeeCode,
                                                       new List<EmployeeAttendance>(),
                                                       new List<EmployeeAttendance>());
                // The new info is added to the sheet's list and to the index at the same time, so
                // the saved sheet lists each employee once.
                timeSheet.employeeEnum.Add(info);
                attendancesById.Add(extAttendance.EmployeeId, info);
                return info;
            }

            return attendancesById[extAttendance.EmployeeId];
        }

        /// <summary>
        /// Returns the sheet for the row's point of sale, creating the sheet and its empty employee
        /// index on first use.
        /// </summary>
        private static EmployeesTimeSheet InitTimeSheetForPointOfSale(ExternalTimeSheet extTimeSheet,
                                                                      Dictionary<string, EmployeesTimeSheet> timeSheetsByPointOfSale,
                                                                      ExternalEmployeeAttendance extAttendance,
                                                                      Dictionary<string, Dictionary<string, EmployeeAttendancesInfo>> attendancesByIds)
        {
            var pointOfSaleId = extAttendance.PointOfSaleId ?? "";

            if (!timeSheetsByPointOfSale.ContainsKey(pointOfSaleId))
            {
                // businessDate is the local clock time when the sheet is created, not a date taken
                // from the attendance data. pointOfSaleId keeps the raw value, which may be null,
                // while the dictionary key uses "".
                var timeSheet = new EmployeesTimeSheet
                    {
                        pointOfSaleId = extAttendance.PointOfSaleId,
                        businessDate = DateTime.Now,
                        inn = extTimeSheet.Inn,
                        employeeEnum = new List<EmployeeAttendancesInfo>()
                    };

                timeSheetsByPointOfSale.Add(pointOfSaleId, timeSheet);
                attendancesByIds.Add(pointOfSaleId, new Dictionary<string, EmployeeAttendancesInfo>());
                return timeSheet;
            }

            return timeSheetsByPointOfSale[pointOfSaleId];
        }

        public static bool ImportStaffFromZUP(DateTime date, string pointOfSaleId, bool isEmergency)
        {
            return ImportStaffFromZUP(null, date, pointOfSaleId, isEmergency);
        }

        /// <summary>
        /// Loads the Staff file for the date and point of sale, and returns false when the loader
        /// finds none. Otherwise it converts the file without sorting and sends its users,
        /// departments and roles to the ImportService, waiting for the call to finish.
        /// </summary>
        public static bool ImportStaffFromZUP([CanBeNull] iLoader externalLoader, DateTime date, string pointOfSaleId, bool isEmergency)
        {
            if (externalLoader == null)
                externalLoader = new iLoader();
            var outerStaff = externalLoader.LoadFile<Staff>(date, pointOfSaleId, isEmergency);
            if (outerStaff == null) return false;
            var externalStaff = Adapter.Convert(outerStaff, MenuSortMode.NOT_SORT);
            TransferServiceClientFactory.ImportService.ImportUsers(externalStaff.Users, externalStaff.Departments, externalStaff.Roles).CallSync();
            return true;
        }

        /// <summary>
        /// Loads the Menu file and converts it without sorting. The null result of this method is
        /// what ImportMenuFromKUT checks before sending anything.
        /// </summary>
        [CanBeNull]
        public static ExternalMenu ImportKUTMenu(iLoader externalLoader, DateTime date, string pointOfSaleId, bool isEmergency)
        {
            if (externalLoader == null)
                externalLoader = new iLoader();

            var cafeMenu = externalLoader.LoadFile<Menu>(date, pointOfSaleId, isEmergency);
            return Adapter.Convert(cafeMenu, MenuSortMode.NOT_SORT);
        }

        public static bool ImportMenuFromKUT(DateTime date, string pointOfSaleId, bool isEmergency)
        {
            return ImportMenuFromKUT(null, date, pointOfSaleId, isEmergency);
        }

        /// <summary>
        /// Returns false without contacting the ImportService when no menu was obtained.
        /// </summary>
        public static bool ImportMenuFromKUT([CanBeNull] iLoader externalLoader, DateTime date, string pointOfSaleId, bool isEmergency)
        {
            var externalMenu = ImportKUTMenu(externalLoader, date, pointOfSaleId, isEmergency);
            if (externalMenu == null) return false;
            TransferServiceClientFactory.ImportService.ImportMenu(externalMenu).CallSync();
            return true;
        }

        /// <summary>
        /// Uses the department's section id when it is available, and otherwise the first
        /// not-deleted RestaurantSection from EntityManager. At least one of these must yield an
        /// id, or depSecId.Value throws. The id is narrowed from long to int for the orders'
        /// RestaurantSectionId.
        /// </summary>
        [CanBeNull]
        public static List<ExternalCafeSession> ImportSalesFromKUT([CanBeNull] Sales sales, Department department)
        {
            long? depSecId = null;
            if (department != null && department.Section != null)
            {
                depSecId = department.Section.LocalId;
            }

            if (depSecId == null)
            {
                var sections = EntityManager.INSTANCE.GetAllNotDeleted<RestaurantSection>();
                foreach (var section in sections)
                {
                    depSecId = section.LocalId;
                    break;
                }
            }
            
            return ImportSalesFromKUT(sales, (int)depSecId.Value);
        }

        [CanBeNull]
        public static List<ExternalCafeSession> ImportSalesFromKUT([CanBeNull]iLoader externalLoader,
                                                                 int businessDayNumber, 
                                                                 [CanBeNull] string pointOfSaleId, 
                                                                 bool isEmergency,
                                                                 int restaurantSectionId)
        {
            // As in the other entry points, a loader is created when none is given.
            if (externalLoader == null)
                externalLoader = new iLoader();
            // Sales files are looked up by business day number here, while menu and staff files
            // are looked up by date.
            var sales = externalLoader.LoadFile<Sales>(businessDayNumber, pointOfSaleId, isEmergency);
            return ImportSalesFromKUT(sales, restaurantSectionId);
        }

        /// <summary>
        /// Rebuilds one ExternalCafeSession per CashSession, mapping fields back in the reverse
        /// direction of FillCafeSession. Every order receives the restaurantSectionId passed in,
        /// and the result may be an empty list.
        /// </summary>
        [CanBeNull]
        private static List<ExternalCafeSession> ImportSalesFromKUT([CanBeNull] Sales sales,
                                                                    int restaurantSectionId)
        {
            // No sales file for that day gives no sessions.
            if (sales == null)
                return null;
            var sessions = new List<ExternalCafeSession>();
        
            foreach (var s in sales.CashSessions)
            {
                // If a session's close time is not later than XMLHelper.nullDate, the business day
                // close time is used instead. An unset session close therefore falls back to the
                // day's close.
                var session = new ExternalCafeSession(s.CashRegisterNumber,
                                                      s.CashSessionId,
                                                      s.CashRegisterSessionDateTimeOpen,
                                                      s.CashRegisterSessionDateTimeClose > XMLHelper.nullDate
                                                          ? s.CashRegisterSessionDateTimeClose
                                                          : sales.BusinessDateTimeClose,
                                                      s.CashierIdSessionOpen,
                                                      s.CashierIdSessionClose,
                                                      new DateInfo(sales.BusinessDate))
                    {
                        CashRegisterSerial = s.CashRegisterId,
                        SessionFiscalNumber = s.CashRegisterSessionId,
                        DepartmentId = sales.pointOfSaleId,
                        NativeId = string.IsNullOrEmpty(s.nativeId) ? (Guid?) null : new Guid(s.nativeId),
                        MergeSession = s.mergeSession
                    };
                foreach (Order o in s.Orders)
                {
                    var order = new ExternalOrder
                    {
                        Number = o.OrderId,
                        DateTimeOpened = o.OrderOpenDateTime,
                        DateTimeClosed = o.OrderCloseDateTime,
                        TableNumberStr = o.TableId,
                        RestaurantSectionId = restaurantSectionId,
                        WaiterId = o.WaiterId,
                        CashierId = o.CashierId,
                        RestaurantSectionName = o.restaurantSectionName,
                        IsDeliveryOrder = o.isDelivery,
                        Cashier = Adapter.Convert(o.Cashier),
                        Waiter = Adapter.Convert(o.Waiter),
                    };
                    foreach (Dish dish in o.Dishes)
                    {
                        var itm = new ExternalOrderItem
                        {
                            DishId = dish.DishId,
                            Amount = dish.amount,
                            Price = dish.price,
                            PriceSum = dish.priceSum,
                            SumWithDiscount = dish.realPrice,
                            RemovalId = dish.removalId,
                            Storno = dish.storno,
                            ItemNumber = dish.itemNumber,
                            SoldWithItemNumber = dish.soldWithItemNumber,
                            SoldWishNds = dish.valueAddedTax,
                            NdsSum = dish.ndsSum,
                            NdsNet = dish.ndsNet,
                            NdsSumFiscal = dish.ndsSumFiscal,
                            ProductAccountingCategory = dish.productAccountingCategory,
                            ProductCode = dish.article,
                            ProductName = dish.productName,
                            CookingPlaceTypeName = dish.cookingPlaceTypeName,
                            SoldWithDishId = dish.soldWithDishId
                        };
                        // A missing net amount is derived as discounted sum minus tax. For
                        // example, 120 with a tax of 20 gives a net of 100. A value that is
                        // already present is kept.
                        if (itm.NdsSum != null && itm.NdsNet == null)
                            itm.NdsNet = itm.SumWithDiscount.GetValueOrFakeDefault() - itm.NdsSum.GetValueOrFakeDefault();
                        order.Items.Add(itm);
                    }
                    foreach (Payment p in o.Payments)
                    {
                        // VouchersNum goes through Convert.ToInt32. That rounds a fractional
                        // amount to the nearest integer with ties to even (2.5 becomes 2), and
                        // turns a null voucherAmount into 0 when PaymentInfo exists.
                        var payment = new ExternalOrderPayment
                        {
                            PaymentTypeId = p.PaymentTypeId,
                            IsRefund = p.refund,
                            Sum = p.sum,
                            CreditCardName = p.PaymentInfo?.CreditCardName,
                            Reason = p.PaymentInfo?.Reason,
                            CounterpartId = p.PaymentInfo?.CounterpartId,
                            Counterpart = p.PaymentInfo != null ? Adapter.Convert(p.PaymentInfo.Counterpart) : null,
                            Nominal = p.PaymentInfo?.voucherNominal,
                            VouchersNum = p.PaymentInfo == null ? (int?) null : Convert.ToInt32(p.PaymentInfo.voucherAmount)
                        };
                        order.Payments.Add(payment);
                    }

                    // Corrections are rebuilt only when the file holds a discount list. They are
                    // recreated as ExternalOrderDiscount, so card numbers survive a round trip
                    // through FillCafeSession.
                    if (o.discounts != null)
                    {
                        order.OrderCorrections = new List<ExternalOrderSumCorrection>(o.discounts.Count);
                        foreach (OrderDiscount d in o.discounts)
                        {
                            var discount = new ExternalOrderDiscount
                            {
                                CardNumber = d.cardNumber,
                                DiscountId = d.discountId,
                                DiscountSum = d.discountSum,
                                DiscountValue = d.discountValue,
                                DiscountType = d.discountType
                            };
                            order.OrderCorrections.Add(discount);
                        }
                    }

                    session.Orders.Add(order);
                }
                // Pay-in and pay-out sums are copied as stored. On export, pay-outs were written
                // as absolute values.
                foreach (PayInOut payIn in s.PayIns)
                {
                    var payInOut = new ExternalPayInOut(payIn.payDateTime, payIn.sum);
                    session.PayIns.Add(payInOut);
                }
                foreach (PayInOut payOut in s.PayOuts)
                {
                    var payInOut = new ExternalPayInOut(payOut.payDateTime, payOut.sum);
                    session.PayOuts.Add(payInOut);
                }
                sessions.Add(session);
            }
        
            return sessions;
        }
    }
}
