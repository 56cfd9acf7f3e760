// Stand-in for the back-office host: its server's import and export services. The imported
// data is kept in public lists, and the attendances come from a list that the host's part fills.
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Data;

namespace Resto.Framework.Core
{
    public class ClientInfo
    {
    }

    public class ServiceCall<T>
    {
        private readonly Func<T> call;

        public ServiceCall(Func<T> call)
        {
            this.call = call;
        }

        public T CallSync()
        {
            return call();
        }
    }

    public static class TransferServiceClientFactory
    {
        public static readonly ImportService ImportService = new ImportService();
        public static readonly ExportService ExportService = new ExportService();
    }

    public class ImportService
    {
        public List<ExternalUser> Users { get; } = new List<ExternalUser>();
        public List<ExternalDepartment> Departments { get; } = new List<ExternalDepartment>();
        public List<ExternalRole> Roles { get; } = new List<ExternalRole>();
        public List<ExternalMenu> Menus { get; } = new List<ExternalMenu>();

        public ServiceCall<bool> ImportUsers(List<ExternalUser> users, List<ExternalDepartment> departments, List<ExternalRole> roles)
        {
            return new ServiceCall<bool>(() =>
            {
                Users.AddRange(users);
                Departments.AddRange(departments);
                Roles.AddRange(roles);
                return true;
            });
        }

        public ServiceCall<bool> ImportMenu(ExternalMenu menu)
        {
            return new ServiceCall<bool>(() =>
            {
                Menus.Add(menu);
                return true;
            });
        }
    }

    public class ExportService
    {
        public List<ExternalEmployeeAttendance> Attendances { get; } = new List<ExternalEmployeeAttendance>();

        /// <summary>
        /// The attendances whose planned or actual start lies in the business day that starts at
        /// from. The stand-in does not use its second argument.
        /// </summary>
        public ServiceCall<ExternalTimeSheet> ExportEmployeeAttendancesByDate(DateTime from, bool withDeleted, ClientInfo clientInfo)
        {
            return new ServiceCall<ExternalTimeSheet>(() =>
            {
                var sheet = new ExternalTimeSheet();
                sheet.Employees.AddRange(Attendances.Where(a => InDay(a.TimeFrom, from) || InDay(a.ActualTimeFrom, from)));
                return sheet;
            });
        }

        private static bool InDay(DateTime? start, DateTime from)
        {
            return start >= from && start < from.AddDays(1);
        }
    }
}
