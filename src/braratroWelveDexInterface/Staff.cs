/*
 * Defines the staff exchange file of one outlet: employees point at a role by number and at a
 * department by id string, departments carry per-role time corrections, and ValidateStaff checks
 * those links and the time format. UserFIOB, a person's names, birthday and code, is what the
 * sales file uses for cashiers, waiters and counterparts.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace braratroWelveDexInterface
{
    /// <summary>
    /// The staff exchange file: employees, roles and departments of one outlet.
    /// </summary>
    public class Staff
    {
        public string pointOfSaleId;
        public DateTime businessDate;
        public List<EmployeeStaffInfo> employeeEnum;
        public List<RoleInfo> roleEnum;
        public List<DepartmentInfo> departmentEnum;
    }

    public class EmployeeStaffInfo
    {
        public string id;
        public string firstName;
        public string middleName;
        public string lastName;
        public bool company;
        public bool client;
        public DateTime? accessFrom;
        public DateTime? birthday;
        public DateTime? blockedFrom;
        public string blockReason;
        public string card;
        public string department;
        public string code;
        public string inn;
        public string documentNumber;
        public string systemName;
        public int? role;

        /// <summary>
        /// Converts role to text and back: "12" sets 12, null or an empty string sets null, and any
        /// other non-number makes int.Parse throw FormatException; [XmlIgnore] keeps it out of the
        /// file.
        /// </summary>
        [XmlIgnore]
        public string RoleXML
        {
            get { return role?.ToString(); }
            set { role = string.IsNullOrEmpty(value) ? (int?)null : int.Parse(value); }
        }
    }

    public class RoleInfo
    {
        public int id;
        public string name;
        public int? maximumAttendanceTime;

        [XmlIgnore]
        public string Name => name;
    }

    public class DepartmentInfo
    {
        public string id;
        public string name;
        public List<TimeCorrectionInfo> timeCorrections;

        [XmlIgnore]
        public string Name => name;

        /// <summary>
        /// Creates the list on first use; a second correction for the same role is stored as well,
        /// and ValidateStaff reports it.
        /// </summary>
        public void AddTimeCorrections(TimeCorrectionInfo timeCorrection)
        {
            if (timeCorrections == null)
                timeCorrections = new List<TimeCorrectionInfo>();
            timeCorrections.Add(timeCorrection);
        }
    }

    /// <summary>
    /// A role's working-time correction in a department; from and to are times as HH:mm:ss.
    /// </summary>
    public class TimeCorrectionInfo
    {
        public int RoleId;
        public string from;
        public string to;

        /// <summary>
        /// From and To only wrap the fields and hold the text as given, e.g. "08:00:00".
        /// </summary>
        [XmlIgnore]
        public string From
        {
            get { return from; }
            set { from = value; }
        }

        [XmlIgnore]
        public string To
        {
            get { return to; }
            set { to = value; }
        }
    }

    public class UserFIOB
    {
        public string firstName;
        public string lastName;
        public string middleName;
        public DateTime? birthday;
        public string code;
    }
}
