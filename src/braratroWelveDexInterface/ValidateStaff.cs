/*
 * Checks a staff object the same way ValidateMenu checks a menu: problems go into one error text
 * and one warning text, joined by new lines, and only errors make the result false. In each
 * department, every time correction must give both times as HH:mm:ss, and a role may have only one
 * correction. Employees whose role number or department id is not in the file give warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Framework.Attributes.JetBrains;

namespace braratroWelveDexInterface
{
    /// <summary>
    /// Checks a staff file before its import. Errors are what would make the import fail;
    /// warnings name what imports but points at something the file does not hold.
    /// </summary>
    public static class ValidateStaff
    {
        public static bool Validate([CanBeNull] Staff staff, out string error, out string warning)
        {
            var errors = new List<string>();
            var warnings = new List<string>();
            if (staff == null)
            {
                errors.Add("Файл персонала отсутствует или не читается");
            }
            else
            {
                foreach (var department in staff.departmentEnum ?? new List<DepartmentInfo>())
                {
                    // The set is made anew for each department, so the same role may have a
                    // correction in each of several departments.
                    var roleIds = new HashSet<int>();
                    foreach (var correction in department.timeCorrections ?? new List<TimeCorrectionInfo>())
                    {
                        // Both checks run, so one correction can give two errors, one for its time
                        // and one for a repeated role.
                        if (!IsTime(correction.from) || !IsTime(correction.to))
                            errors.Add("Подразделение " + department.id + ": время коррекции роли " + correction.RoleId + " не в формате ЧЧ:мм:сс");
                        if (!roleIds.Add(correction.RoleId))
                            errors.Add("Подразделение " + department.id + ": две коррекции времени для роли " + correction.RoleId);
                    }
                }

                var roles = (staff.roleEnum ?? new List<RoleInfo>()).Select(r => r.id).ToList();
                var departments = (staff.departmentEnum ?? new List<DepartmentInfo>()).Select(d => d.id).ToList();
                foreach (var employee in staff.employeeEnum ?? new List<EmployeeStaffInfo>())
                {
                    // An employee with no role is not checked; role 4 with roleEnum ids [1, 2]
                    // gives a warning.
                    if (employee.role != null && !roles.Contains(employee.role.Value))
                        warnings.Add("Сотрудник " + employee.id + ": роль " + employee.role + " не найдена в файле");
                    if (!string.IsNullOrEmpty(employee.department) && !departments.Contains(employee.department))
                        warnings.Add("Сотрудник " + employee.id + ": подразделение " + employee.department + " не найдено в файле");
                }
            }

            error = string.Join(Environment.NewLine, errors);
            warning = string.Join(Environment.NewLine, warnings);
            return string.IsNullOrEmpty(error);
        }

        private static bool IsTime(string value)
        {
            // The import reads the time with the same format and culture.
            DateTime time;
            // A null or out-of-range value such as "25:00:00" returns false without throwing.
            return DateTime.TryParseExact(value, "HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out time);
        }
    }
}
