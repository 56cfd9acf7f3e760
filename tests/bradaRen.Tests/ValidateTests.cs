/*
 * Tests ValidateFile.PerformValidation, which loads a file and dispatches on its FileType, and the
 * rules in ValidateStaff and ValidateMenu. Each validator returns a bool plus error and warning
 * text. Errors make the result false, while warnings leave it true. Tests start from a passing
 * object built by GoodStaff or GoodMenu, break one rule at a time, and check that the offending id
 * appears in the message.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using braratroWelveDexInterface;
using Xunit;

namespace bradaRen.Tests
{
    public class ValidateTests
    {
        /// <summary>
        /// Passing staff: the employee refers to role 4 and department d1, which both exist. The
        /// department holds one time correction for role 4, with times written as hh:mm:ss.
        /// </summary>
        private static Staff GoodStaff()
        {
            var department = new DepartmentInfo { id = "d1", name = "Кухня" };
            department.AddTimeCorrections(new TimeCorrectionInfo { RoleId = 4, from = "09:00:00", to = "18:00:00" });
            return new Staff
                {
                    employeeEnum = new List<EmployeeStaffInfo> { new EmployeeStaffInfo { id = "e1", role = 4, department = "d1" } },
                    roleEnum = new List<RoleInfo> { new RoleInfo { id = 4 } },
                    departmentEnum = new List<DepartmentInfo> { department }
                };
        }

        /// <summary>
        /// Passing menu: the item refers to the existing group g1, and the period gets one pair
        /// from AddPeriod. The discount has two distinct categories and as many values as
        /// categories.
        /// </summary>
        private static Menu GoodMenu()
        {
            var period = new DiscountPeriod { discountPeriodId = "p1" };
            period.AddPeriod(600, 720);
            return new Menu
                {
                    nomenclature = new Nomenclature
                        {
                            menuGroupEnum = new List<MenuGroup> { new MenuGroup { menuGroupId = "g1" } },
                            menuItemEnum = new List<MenuItem> { new MenuItem { menuItemId = "i1", group = "g1" } }
                        },
                    discountInfo = new DiscountInfo
                        {
                            discountPeriods = new List<DiscountPeriod> { period },
                            discounts = new List<Discount> { new Discount { discountId = "s1", productCategories = new List<int> { 1, 2 }, categoryDiscountValues = new List<decimal> { 5, 10 } } }
                        }
                };
        }

        [Fact]
        public void PerformValidationPassesAGoodStaffFile()
        {
            // A new temporary directory keeps the file out of the folders shared with the exchange
            // tests.
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "STAFF_d1_20261213.xml");
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(Staff)).Serialize(stream, GoodStaff());
            }

            // On success both out strings are empty strings, not null.
            Assert.True(ValidateFile.PerformValidation(new FileItem { FileType = FileType.STAFF, FullPath = path }, out var error, out var warning));
            Assert.Equal("", error);
            Assert.Equal("", warning);
        }

        [Fact]
        public void StaffRules()
        {
            // A missing file gives false with a non-empty error instead of an exception.
            Assert.False(ValidateFile.PerformValidation(new FileItem { FileType = FileType.STAFF, FullPath = "/no/such/file.xml" }, out var error, out _));
            Assert.NotEmpty(error);

            var badTime = GoodStaff();
            // A time without seconds is rejected, and the error names the department d1.
            badTime.departmentEnum[0].timeCorrections[0].to = "18:00";
            Assert.False(ValidateStaff.Validate(badTime, out error, out _));
            Assert.Contains("d1", error);

            var twice = GoodStaff();
            // A second correction for the same role in one department is an error naming role 4.
            twice.departmentEnum[0].AddTimeCorrections(new TimeCorrectionInfo { RoleId = 4, from = "10:00:00", to = "11:00:00" });
            Assert.False(ValidateStaff.Validate(twice, out error, out _));
            Assert.Contains("4", error);

            var unknown = GoodStaff();
            unknown.employeeEnum[0].role = 5;
            unknown.employeeEnum[0].department = "d9";
            // An unknown role and an unknown department are only warnings, so the result stays
            // true. The two warnings are joined by a single newline.
            Assert.True(ValidateStaff.Validate(unknown, out error, out var warning));
            Assert.Equal(2, warning.Split('\n').Length);
            Assert.Contains("d9", warning);
        }

        [Fact]
        public void MenuRules()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "MENU_d1_20261213.xml");
            // A MENU file whose root is Staff cannot be read as a Menu, which yields an error.
            File.WriteAllText(path, "<Staff />");
            Assert.False(ValidateFile.PerformValidation(new FileItem { FileType = FileType.MENU, FullPath = path }, out var error, out _));
            Assert.NotEmpty(error);
            Assert.True(ValidateMenu.Validate(GoodMenu(), out error, out var warning));
            Assert.Equal("", error + warning);

            var periods = GoodMenu();
            // An extra end leaves the period's ends out of step with the pair AddPeriod added,
            // which is an error naming p1.
            periods.discountInfo.discountPeriods[0].periodEnds.Add(800);
            Assert.False(ValidateMenu.Validate(periods, out error, out _));
            Assert.Contains("p1", error);

            var shortValues = GoodMenu();
            // Fewer values than categories is an error naming the discount s1.
            shortValues.discountInfo.discounts[0].categoryDiscountValues.RemoveAt(1);
            Assert.False(ValidateMenu.Validate(shortValues, out error, out _));
            Assert.Contains("s1", error);

            var twice = GoodMenu();
            // A repeated category within one discount is also an error.
            twice.discountInfo.discounts[0].productCategories[1] = 1;
            Assert.False(ValidateMenu.Validate(twice, out error, out _));
            Assert.Contains("s1", error);

            var unknownGroup = GoodMenu();
            // An item in an unknown group is only a warning naming that group.
            unknownGroup.nomenclature.menuItemEnum[0].group = "g9";
            Assert.True(ValidateMenu.Validate(unknownGroup, out error, out warning));
            Assert.Contains("g9", warning);
        }

        [Fact]
        public void OtherFileTypesFail()
        {
            // PerformValidation gives false for SALES files, with a fixed error text and an empty
            // warning.
            Assert.False(ValidateFile.PerformValidation(new FileItem { FileType = FileType.SALES, FullPath = "x.xml" }, out var error, out var warning));
            Assert.Equal("Нейзвестный тип файла", error);
            Assert.Equal("", warning);
        }
    }
}
