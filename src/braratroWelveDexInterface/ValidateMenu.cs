/*
 * Checks a menu object and joins its problems into one error text and one warning text. Discount
 * periods must have as many starts as ends, and discounts with product categories must not repeat
 * a category or give fewer per-category values than categories. Menu items naming a group absent
 * from the nomenclature give warnings. Null sections are read as empty, so a menu with no
 * nomenclature or discounts passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Framework.Attributes.JetBrains;

namespace braratroWelveDexInterface
{
    /// <summary>
    /// Checks a menu file before its import. Errors are what would make the import fail;
    /// warnings name what imports but points at something the file does not hold.
    /// </summary>
    public static class ValidateMenu
    {
        public static bool Validate([CanBeNull] Menu menu, out string error, out string warning)
        {
            var errors = new List<string>();
            var warnings = new List<string>();
            if (menu == null)
            {
                errors.Add("Файл меню отсутствует или не читается");
            }
            else
            {
                if (menu.discountInfo != null)
                {
                    foreach (var period in menu.discountInfo.discountPeriods ?? new List<DiscountPeriod>())
                    {
                        // Null lists count as zero, so a period with neither list passes, while
                        // starts [540] with null ends gives 1 against 0 and an error.
                        if ((period.periodStarts?.Count ?? 0) != (period.periodEnds?.Count ?? 0))
                            errors.Add("Период скидки " + period.discountPeriodId + ": число начал и окончаний интервалов не совпадает");
                    }
                    foreach (var discount in menu.discountInfo.discounts ?? new List<Discount>())
                    {
                        if (discount.productCategories == null)
                            continue;
                        // An absent or empty value list passes, and so do more values than
                        // categories; only a shorter non-empty list fails, e.g. categories [3, 5]
                        // with values [10] gives 1 < 2.
                        if (discount.categoryDiscountValues != null && discount.categoryDiscountValues.Count > 0
                            && discount.categoryDiscountValues.Count < discount.productCategories.Count)
                            errors.Add("Скидка " + discount.discountId + ": значений по категориям меньше, чем категорий");
                        if (discount.productCategories.Distinct().Count() < discount.productCategories.Count)
                            errors.Add("Скидка " + discount.discountId + ": категория продуктов указана дважды");
                    }
                }

                var nomenclature = menu.nomenclature ?? new Nomenclature();
                var groups = (nomenclature.menuGroupEnum ?? new List<MenuGroup>()).Select(g => g.menuGroupId).ToList();
                foreach (var item in nomenclature.menuItemEnum ?? new List<MenuItem>())
                {
                    // Compares ids as exact strings, so "G1" and "g1" differ; an item with no
                    // group is skipped.
                    if (!string.IsNullOrEmpty(item.group) && !groups.Contains(item.group))
                        warnings.Add("Блюдо " + item.menuItemId + ": группа " + item.group + " не найдена в файле");
                }
            }

            error = string.Join(Environment.NewLine, errors);
            warning = string.Join(Environment.NewLine, warnings);
            // Only errors decide the result; warnings are returned but leave it true.
            return string.IsNullOrEmpty(error);
        }
    }
}
