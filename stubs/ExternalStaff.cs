// Stand-in for the back-office host: its staff objects and user identifiers.
using System;
using System.Collections.Generic;

namespace Resto.Data
{
    public class ExternalStaff
    {
        public ExternalStaff(string pointOfSaleId)
        {
            PointOfSaleId = pointOfSaleId;
        }

        public string PointOfSaleId { get; set; }
        public List<ExternalUser> Users { get; } = new List<ExternalUser>();
        public List<ExternalRole> Roles { get; } = new List<ExternalRole>();
        public List<ExternalDepartment> Departments { get; } = new List<ExternalDepartment>();
    }

    public class ExternalUser
    {
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public bool Company { get; set; }
        public bool Client { get; set; }
        public DateTime? AccessFrom { get; set; }
        public DateTime? Birthday { get; set; }
        public DateTime? BlockedFrom { get; set; }
        public string BlockReason { get; set; }
        public string Card { get; set; }
        public string DepartmentId { get; set; }
        public string Code { get; set; }
        public string Inn { get; set; }
        public string DocumentNumber { get; set; }
        public string SystemName { get; set; }
        public string RoleId { get; set; }
    }

    public class ExternalRole
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? MaximumAttendanceTime { get; set; }
    }

    public class ExternalDepartment
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Dictionary<int, DateInterval> TimeCorrectionMap { get; set; }
    }

    public class DateInfo
    {
        private readonly DateTime date;

        public DateInfo(DateTime date)
        {
            this.date = date.Date;
        }

        public DateTime ToDateTime()
        {
            return date;
        }
    }

    public class UserFIOBIdentifier
    {
        public UserFIOBIdentifier(string firstName, string lastName, string middleName, DateInfo birthday)
        {
            FirstName = firstName;
            LastName = lastName;
            MiddleName = middleName;
            Birthday = birthday;
        }

        public string FirstName { get; }
        public string LastName { get; }
        public string MiddleName { get; }
        public DateInfo Birthday { get; }
        public string Code { get; set; }
    }
}
