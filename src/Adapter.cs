/*
 * Converts between the External* types (menus, discount info, announcements, incentive programs,
 * staff and users) and their counterparts such as Menu, DiscountInfo, Staff and EmployeeStaffInfo,
 * in both directions. Each direction of a pair is a separate static Convert overload chosen by
 * argument type, and the larger converters call the smaller ones for nested parts: the menu
 * converters call the discount-info overloads, and the staff converters call the user overloads.
 * Integer codes used by incentive programs are mapped to enum values and back through fixed switch
 * tables, and an unknown code or value throws ArgumentException. Keeping source order or sorting
 * the lists is decided by a MenuSortMode argument in the menu and staff converters that read
 * External* input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using braratroWelveDexInterface;
using Resto.Data;
using Resto.Framework.Common;
using Resto.Common.Extensions;

namespace bradaRen
{
  public class Adapter
  {
    /// <summary>
    /// Builds a Menu from an ExternalMenu, or returns null for a null input. Scalar flags are
    /// copied first. Each section is then built in turn and, unless menuSortMode is SORT_DEFAULT,
    /// sorted right after it is built. The discount info is converted by the ExternalDiscountInfo
    /// overload. The section loops read extMenu's collections without null checks, so every one of
    /// them must be non-null.
    /// </summary>
    public static Menu Convert(ExternalMenu extMenu, MenuSortMode menuSortMode)
    {
      if (extMenu == null)
      {
        return null;
      }
      // Every list starts empty here so the loops below can append to it. Nullable source values
      // are unwrapped through GetValueOrFakeDefault.
      Menu menu = new Menu
      {
        pointOfSaleId = extMenu.DepartmentId,
        dateFrom = extMenu.DateFrom.GetValueOrFakeDefault(),
        isNotAccountVAT = extMenu.NotAccountNds.GetValueOrFakeDefault(),
        skipNomenclature = extMenu.SkipNomenclature,
        nomenclature = new Nomenclature
        {
          menuGroupEnum = new List<MenuGroup>(),
          menuItemEnum = new List<MenuItem>()
        },
        skipCookingPlaceTypes = extMenu.SkipCookingPlaceTypes.GetValueOrFakeDefault(),
        cookingPlaceTypeEnum = new List<CookingPlace>(),
        skipFastMenu = extMenu.SkipFastMenu.GetValueOrFakeDefault(),
        fastMenuItemEnum = new List<FastMenuPage>(),
        skipPaymentTypes = extMenu.SkipPaymentTypes.GetValueOrFakeDefault(),
        paymentTypeEnum = new List<PaymentType>(),
        skipRemovalTypes = extMenu.SkipRemovalTypes.GetValueOrFakeDefault(),
        removalTypeEnum = new List<RemovalType>(),
        skipProductCategories = extMenu.SkipProductCategories.GetValueOrFakeDefault(),
        productCategoryEnum = new List<ProductCategory>(),
        skipDiscountInfo = extMenu.SkipDiscountInfo,
        discountInfo = Convert(extMenu.DiscountInfo),
        paymentDiscountConstraintType = extMenu.PaymentDiscountConstraintImportType
      };

      foreach (ExternalCookingPlace cookingPlace in extMenu.CookingPlaces)
      {
        menu.cookingPlaceTypeEnum.Add(
          new CookingPlace
          {
            id = cookingPlace.Id,
            name = cookingPlace.Name,
            defaultCookingTimeSec = cookingPlace.DefaultCookingTimeSec
          });
      }

      // SORT_BY_NAME orders cooking places by name, and any other non-default mode orders them by
      // id. List.Sort is not stable, so places with equal keys may change their relative order.
      if (menuSortMode != MenuSortMode.SORT_DEFAULT)
      {
        menu.cookingPlaceTypeEnum.Sort((p1, p2) =>
          {
            return menuSortMode == MenuSortMode.SORT_BY_NAME ? p1.Name.CompareTo(p2.Name) : p1.id.CompareTo(p2.id);
          });
      }

      // Each page is created with only its name; its cells are then appended from the source page.
      foreach (ExternalFastMenuPage fastMenuPage in extMenu.FastMenuPages)
      {
        FastMenuPage newFastMenuPage = new FastMenuPage
        {
          name = fastMenuPage.Name
        };
        // Cells are appended in index order, so each cell lands at its index in fastMenuCell.
        for (int cellIndex = 0; cellIndex < fastMenuPage.Cells.Count; ++cellIndex)
        {
          newFastMenuPage.fastMenuCell.Add(fastMenuPage.Cells[cellIndex]);
        }
        menu.fastMenuItemEnum.Add(newFastMenuPage);
      }

      // Fast-menu pages do not tell name mode from id mode. Any non-default mode orders them by
      // name using ordinal comparison, so "B" (code 66) sorts before "a" (code 97).
      if (menuSortMode != MenuSortMode.SORT_DEFAULT)
      {
        menu.fastMenuItemEnum.Sort((p1, p2) =>
          {
            return string.CompareOrdinal(p1.name, p2.name);
          });
      }

      // ProductsAndGroups holds strings that int.Parse turns into ints: ["4", "17"] becomes [4,
      // 17]. A non-numeric entry throws FormatException, and a null list stays null.
      foreach (var paymentType in extMenu.PaymentTypes)
      {
        menu.paymentTypeEnum.Add(new PaymentType
        {
          paymentTypeId = paymentType.Id,
          name = paymentType.Name,
          paymentTypeGroup = paymentType.PaymentTypeGroup,
          employeeAuthorization = paymentType.EmployeeAuthorization.GetValueOrFakeDefault(),
          voucherNominal = paymentType.Nominal,
          isFiscal = paymentType.IsFiscal,
          setExactPrice = paymentType.SetExactPrice,
          productsAndGroups = paymentType.ProductsAndGroups != null ? paymentType.ProductsAndGroups.Select(int.Parse).ToList() : null,
          compatibleCategories = paymentType.CompatibleCategories,
          combinable = paymentType.Combinable
        });
      }

      // Name mode compares names ordinally. Any other non-default mode orders by paymentTypeId.
      if (menuSortMode != MenuSortMode.SORT_DEFAULT)
      {
        menu.paymentTypeEnum.Sort((p1, p2) =>
          {
            return menuSortMode == MenuSortMode.SORT_BY_NAME
              ? string.Compare(p1.Name, p2.Name, StringComparison.Ordinal)
              : p1.paymentTypeId.CompareTo(p2.paymentTypeId);
          });
      }

      // Removal types copy id, name, write-off flag and type unchanged.
      foreach (var removalType in extMenu.RemovalTypes)
      {
        menu.removalTypeEnum.Add(
          new RemovalType
          {
            removalTypeId = removalType.Id,
            name = removalType.Name,
            IsWriteOff = removalType.IsWriteOff,
            type = removalType.Type
          });
      }

      // Same rule as payment types: ordinal name comparison in name mode, removalTypeId otherwise.
      if (menuSortMode != MenuSortMode.SORT_DEFAULT)
      {
        menu.removalTypeEnum.Sort((p1, p2) =>
          {
            return menuSortMode == MenuSortMode.SORT_BY_NAME
              ? string.Compare(p1.Name, p2.Name, StringComparison.Ordinal)
              : p1.removalTypeId.CompareTo(p2.removalTypeId);
          });
      }

      // Deleted categories are kept in the list; only their deleted flag records that they are
      // deleted.
      foreach (var productCategory in extMenu.ProductCategories)
      {
        menu.productCategoryEnum.Add(new ProductCategory
        {
          productCategoryId = productCategory.Id,
          name = productCategory.Name,
          externalMappingId = productCategory.ExternalMappingId,
          deleted = productCategory.Deleted
        });
      }

      // Ordinal name comparison in name mode, productCategoryId otherwise.
      if (menuSortMode != MenuSortMode.SORT_DEFAULT)
      {
        menu.productCategoryEnum.Sort((p1, p2) =>
          {
            return menuSortMode == MenuSortMode.SORT_BY_NAME ? string.Compare(p1.Name, p2.Name, StringComparison.Ordinal) : p1.productCategoryId.CompareTo(p2.productCategoryId);
          });
      }

      // With SORT_DEFAULT the source list itself is iterated in its own order. Otherwise a shallow
      // copy is sorted, so extMenu.MenuGroups keeps its original order.
      List<ExternalMenuGroup> menuGroups = null;
      if (menuSortMode == MenuSortMode.SORT_DEFAULT)
      {
        menuGroups = extMenu.MenuGroups;
      }
      else
      {
        menuGroups = new List<ExternalMenuGroup>(extMenu.MenuGroups);
        menuGroups.Sort((p1, p2) => 
          {
            // A null group compares as equal to any other group instead of throwing inside the
            // comparer.
            if (p1 == null || p2 == null)
              return 0;

            if (menuSortMode == MenuSortMode.SORT_DEFAULT)
              return p1.Position.GetValueOrFakeDefault().CompareTo(p2.Position.GetValueOrFakeDefault());
            // Name mode compares names; any other non-default mode compares Id.
            if (menuSortMode == MenuSortMode.SORT_BY_NAME)
              return p1.Name.CompareTo(p2.Name);
            return p1.Id.CompareTo(p2.Id);
          }
        );
      }

      foreach (ExternalMenuGroup menuGroup in menuGroups)
      {
        MenuGroup newMenuGroup = new MenuGroup
        {
          menuGroupId = menuGroup.Id,
          name = menuGroup.Name,
          type = menuGroup.Type,
          deleted = menuGroup.Deleted,
          article = menuGroup.Article,
          parent = menuGroup.ParentId,
          externalMappingId = menuGroup.ExternalMappingId,
          Color = menuGroup.Color,
          FontColor = menuGroup.FontColor
        };
        // FastCode arrives as text and is stored as an int only when present: "15" becomes 15.
        // Null or empty text leaves fastCode unset, and non-numeric text throws FormatException.
        if (!string.IsNullOrEmpty(menuGroup.FastCode))
        {
          newMenuGroup.fastCode = int.Parse(menuGroup.FastCode);
        }
        menu.nomenclature.menuGroupEnum.Add(newMenuGroup);
      }

      // Items follow the same copy-then-sort rule as groups, so extMenu.MenuItems is not reordered
      // by this method.
      List<ExternalMenuItem> menuItems = null;
      if (menuSortMode == MenuSortMode.SORT_DEFAULT)
      {
        menuItems = extMenu.MenuItems;
      }
      else
      {
        menuItems = new List<ExternalMenuItem>(extMenu.MenuItems);
        menuItems.Sort((p1, p2) =>
          {
            if (p1 == null || p2 == null)
              return 0;

            if (menuSortMode == MenuSortMode.SORT_DEFAULT)
              return p1.Position.GetValueOrFakeDefault().CompareTo(p2.Position.GetValueOrFakeDefault());
            if (menuSortMode == MenuSortMode.SORT_BY_NAME)
              return p1.Name.CompareTo(p2.Name);
            return p1.Id.CompareTo(p2.Id);
          }
        );
      }

      foreach (ExternalMenuItem menuItem in menuItems)
      {
        // Price, VAT, cooking place type and includedInMenu are unwrapped from nullable values.
        // modifierEnum starts empty and is filled below.
        MenuItem newMenuItem = new MenuItem
        {
          menuItemId = menuItem.Id,
          name = menuItem.Name,
          type = menuItem.Type,
          includedInMenu = menuItem.IncludedInMenu.GetValueOrFakeDefault(),
          deleted = menuItem.Deleted,
          article = menuItem.Article,
          group = menuItem.GroupId,
          category = menuItem.CategoryId,
          price = menuItem.Price.GetValueOrFakeDefault(),
          VAT = menuItem.ValueAddedTax.GetValueOrFakeDefault(),
          cookingPlaceType = menuItem.CookingPlaceTypeId.GetValueOrFakeDefault(),
          dishOfDay = menuItem.IsDishOfDay,
          flyerProgram = menuItem.IsFlyerProgram,
          printInCheque = menuItem.ChequePrintable,
          printInPrecheque = menuItem.PrechequePrintable,
          cookWithMainDish = menuItem.CookWithMainDish,
          modifierEnum = new List<Modifier>(),
          externalMappingId = menuItem.ExternalMappingId,
          barcodes = menuItem.Barcodes,
          UseBalanceForSell = menuItem.UseBalanceForSell,
          Color = menuItem.Color,
          FontColor = menuItem.FontColor
        };
        if (!string.IsNullOrEmpty(menuItem.FastCode))
        {
          newMenuItem.fastCode = int.Parse(menuItem.FastCode);
        }
        
        // Under SORT_DEFAULT the item's own modifier list is used. In any other non-default mode,
        // including name mode, a copy is ordered by ModifierId.
        List<ExternalModifier> modifiers = null;
        if (menuSortMode == MenuSortMode.SORT_DEFAULT)
        {
          modifiers = menuItem.Modifiers;
        }
        else
        {
          modifiers = new List<ExternalModifier>(menuItem.Modifiers);
          modifiers.Sort((p1, p2) =>
            {
              return p1.ModifierId.CompareTo(p2.ModifierId);
            }
          );
        }

        // Min and max amounts are unwrapped from nullable values, and each modifier becomes a new
        // Modifier.
        foreach (ExternalModifier modifier in modifiers)
        {
          newMenuItem.modifierEnum.Add(new Modifier
            {
              modifierId = modifier.ModifierId,
              minAmount = modifier.MinAmount.GetValueOrFakeDefault(),
              maxAmount = modifier.MaxAmount.GetValueOrFakeDefault()
            });
        }

        menu.nomenclature.menuItemEnum.Add(newMenuItem);
      }

      // Constraints are registered one by one through AddPaymentDiscountConstraint rather than
      // assigned as a list. The nullable payment type id is unwrapped first.
      foreach (var paymentDiscountConstraint in extMenu.PaymentDiscountConstraints)
      {
        menu.AddPaymentDiscountConstraint(paymentDiscountConstraint.PaymentTypeId.GetValueOrFakeDefault(), paymentDiscountConstraint.DiscountId,
                                          paymentDiscountConstraint.Unbound);
      }
      
      return menu;
    }

    /// <summary>
    /// Builds an ExternalMenu from a Menu, or returns null for a null menu. Every section is
    /// written in the Menu's own list order. Each section is guarded by a null check on its source
    /// list, so a missing list leaves the matching External collection as the constructor made it.
    /// </summary>
    public static ExternalMenu Convert(Menu menu, MenuSortMode menuSortMode)
    {
      if (menu == null)
      {
        return null;
      }
      ExternalMenu extMenu = new ExternalMenu
        {
          DateFrom = menu.dateFrom, 
          DepartmentId = menu.pointOfSaleId, 
          NotAccountNds = menu.isNotAccountVAT,
          SkipCookingPlaceTypes = menu.skipCookingPlaceTypes,
          SkipFastMenu = menu.skipFastMenu,
          SkipPaymentTypes = menu.skipPaymentTypes,
          SkipProductCategories = menu.skipProductCategories,
          SkipRemovalTypes = menu.skipRemovalTypes,
          SkipDiscountInfo = menu.skipDiscountInfo,
          SkipNomenclature = menu.skipNomenclature,
          DiscountInfo = Convert(menu.discountInfo),
          PaymentDiscountConstraintImportType = menu.paymentDiscountConstraintType
      };

      if (menu.nomenclature != null && menu.nomenclature.menuGroupEnum != null)
      {
        // The target list is emptied first so it holds exactly the nomenclature's groups.
        extMenu.MenuGroups.Clear();
        foreach (MenuGroup menuGroup in menu.nomenclature.menuGroupEnum)
        {
          // fastCode goes back to text: 15 becomes "15", and an unset value becomes null. This
          // reverses the int.Parse done in the other direction.
          ExternalMenuGroup newMenuGroup = new ExternalMenuGroup
          {
            Name = menuGroup.name,
            Type = menuGroup.Type,
            Article = menuGroup.article,
            Id = menuGroup.menuGroupId,
            ParentId = menuGroup.parent,
            Deleted = menuGroup.deleted,
            FastCode = menuGroup.fastCode.HasValue ? menuGroup.fastCode.Value.ToString() : null,
            ExternalMappingId = menuGroup.ExternalMappingId,
            Color = menuGroup.Color,
            FontColor = menuGroup.FontColor
          };

          extMenu.MenuGroups.Add(newMenuGroup);
        }
      }

      if (menu.nomenclature != null && menu.nomenclature.menuItemEnum != null)
      {
        extMenu.MenuItems.Clear();
        foreach (MenuItem menuItem in menu.nomenclature.menuItemEnum)
        {
          // Items take FastCode from FastCodeXML rather than formatting fastCode here. A null
          // useBalanceForSell becomes false.
          ExternalMenuItem newMenuItem = new ExternalMenuItem
          {
            Id = menuItem.menuItemId,
            Name = menuItem.name,
            Type = menuItem.type,
            IncludedInMenu = menuItem.includedInMenu,
            Deleted = menuItem.deleted,
            Article = menuItem.article,
            GroupId = menuItem.group,
            CategoryId = menuItem.category,
            FastCode = menuItem.FastCodeXML,
            Price = menuItem.price,
            ValueAddedTax = menuItem.VAT,
            CookingPlaceTypeId = menuItem.cookingPlaceType,
            IsDishOfDay = menuItem.dishOfDay,
            IsFlyerProgram = menuItem.flyerProgram,
            ChequePrintable = menuItem.printInCheque,
            PrechequePrintable = menuItem.printInPrecheque,
            CookWithMainDish = menuItem.cookWithMainDish,
            Barcodes = menuItem.barcodes,
            ExternalMappingId = menuItem.ExternalMappingId,
            UseBalanceForSell = menuItem.useBalanceForSell ?? false,
            Color = menuItem.Color,
            FontColor = menuItem.FontColor
          };

          // Modifiers are replaced only when modifierEnum is set; otherwise the new item's
          // Modifiers collection is left as created.
          if (menuItem.modifierEnum != null)
          {
            newMenuItem.Modifiers.Clear();
            foreach (Modifier modifier in menuItem.modifierEnum)
            {
              newMenuItem.Modifiers.Add(new ExternalModifier
                {
                  ModifierId = modifier.modifierId,
                  MaxAmount = modifier.maxAmount,
                  MinAmount = modifier.minAmount
                });
            }
          }

          extMenu.MenuItems.Add(newMenuItem);
        }
      }

      // Cooking places are cleared, then copied with id, name and default cooking time.
      if (menu.cookingPlaceTypeEnum != null)
      {
        extMenu.CookingPlaces.Clear();
        foreach (CookingPlace cookingPlace in menu.cookingPlaceTypeEnum)
        {
          extMenu.CookingPlaces.Add(new ExternalCookingPlace
            {
              Id = cookingPlace.id,
              Name = cookingPlace.name,
              DefaultCookingTimeSec = cookingPlace.defaultCookingTimeSec
            });
        }
      }

      // Each page's cells are copied with a single AddRange, so the page keeps its cell order.
      if (menu.fastMenuItemEnum != null)
      {
        extMenu.FastMenuPages.Clear();
        foreach (FastMenuPage fastMenuPage in menu.fastMenuItemEnum)
        {
          ExternalFastMenuPage newFastMenuPage = new ExternalFastMenuPage(fastMenuPage.name);
          newFastMenuPage.Cells.AddRange(fastMenuPage.fastMenuCell);
          extMenu.FastMenuPages.Add(newFastMenuPage);
        }
      }

      // The external Id comes from paymentType.TypeId. productsAndGroups ints become strings, so
      // [4, 17] gives ["4", "17"], and a null list stays null.
      if (menu.paymentTypeEnum != null)
      {
        extMenu.PaymentTypes.Clear();
        foreach (PaymentType paymentType in menu.paymentTypeEnum)
        {
          ExternalPaymentType newPaymentType = new ExternalPaymentType
          {
            Id = paymentType.TypeId,
            Name = paymentType.name,
            PaymentTypeGroup = paymentType.paymentTypeGroup,
            EmployeeAuthorization = paymentType.employeeAuthorization,
            Nominal = paymentType.voucherNominal,
            IsFiscal = paymentType.isFiscal,
            SetExactPrice = paymentType.setExactPrice,
            ProductsAndGroups = paymentType.productsAndGroups != null ? paymentType.productsAndGroups.Select(i => i.ToString()).ToList() : null,
            CompatibleCategories = paymentType.compatibleCategories,
            Combinable = paymentType.combinable
          };
          extMenu.PaymentTypes.Add(newPaymentType);
        }
      }

      // Removal types are built through the ExternalRemovalType constructor from id, name,
      // write-off flag and type, in that order.
      if (menu.removalTypeEnum != null)
      {
        extMenu.RemovalTypes.Clear();
        foreach (RemovalType removalType in menu.removalTypeEnum)
        {
          ExternalRemovalType newRemovalType = new ExternalRemovalType(removalType.removalTypeId, removalType.name, removalType.IsWriteOff, removalType.Type);
          extMenu.RemovalTypes.Add(newRemovalType);
        }
      }

      if (menu.productCategoryEnum != null)
      {
        extMenu.ProductCategories.Clear();
        foreach (ProductCategory productCategory in menu.productCategoryEnum)
        {
          ExternalProductCategory newProductCategory = new ExternalProductCategory
          {
            Id = productCategory.productCategoryId,
            Name = productCategory.name,
            Deleted = productCategory.deleted,
            ExternalMappingId = productCategory.ExternalMappingId
          };
          extMenu.ProductCategories.Add(newProductCategory);
        }
      }

      // Constraints are cleared and rebuilt from payment type id, discount id and the unbound
      // flag.
      if (menu.paymentDiscountConstraints != null)
      {
        extMenu.PaymentDiscountConstraints.Clear();
        foreach (PaymentTypeDiscountConstraint paymentDiscountConstraint in menu.paymentDiscountConstraints)
        {
          ExternalPaymentTypeDiscountConstraint newPaymentTypeDiscountConstraint =
            new ExternalPaymentTypeDiscountConstraint(paymentDiscountConstraint.paymentTypeId, paymentDiscountConstraint.discountId, paymentDiscountConstraint.unbound);
          extMenu.PaymentDiscountConstraints.Add(newPaymentTypeDiscountConstraint);
        }
      }

      return extMenu;
    }

    /// <summary>
    /// Builds DiscountInfo from ExternalDiscountInfo, or returns null for null input. Periods are
    /// converted first. The discount cards are then grouped by DiscountId so that each discount can
    /// pick up its own cards with one lookup.
    /// </summary>
    public static DiscountInfo Convert(ExternalDiscountInfo ext)
    {
      if (ext == null)
      {
        return null;
      }
      DiscountInfo discInfo = new DiscountInfo
        {
          discountPeriods = new List<DiscountPeriod>(), 
          discounts = new List<Discount>(),
          skipDiscountDiscountCards = ext.MergeDiscountCards
        };

      if (ext.Periods != null)
      {
        foreach (ExternalDiscountPeriod extPeriod in ext.Periods)
        {
          DiscountPeriod period = new DiscountPeriod
            {
              discountPeriodId = extPeriod.PeriodId, 
              name = extPeriod.PeriodName
            };
          // Each interval is reduced to minutes since midnight by GetMinutes, which drops its date
          // and seconds. A null From or To is unwrapped before the conversion.
          if (extPeriod.TimePeriods != null)
          {
            foreach (DateInterval timePeriod in extPeriod.TimePeriods)
            {
              period.AddPeriod(GetMinutes(timePeriod.From.GetValueOrFakeDefault()), GetMinutes(timePeriod.To.GetValueOrFakeDefault()));
            }
          }
          // Days of week are copied into a new list sized to the source count.
          if (extPeriod.DaysOfWeek != null)
          {
            period.daysOfWeek = new List<int>(extPeriod.DaysOfWeek.Count);
            period.daysOfWeek.AddRange(extPeriod.DaysOfWeek);
          }
          discInfo.discountPeriods.Add(period);
        }
      }

      // Maps a DiscountId to every card that names it: cards c1 and c2 with id "7" end up in one
      // list under "7". Cards whose id matches no discount are never attached to any discount.
      var discountCards = new Dictionary<string, List<DiscountCard>>();

      if (ext.DiscountCards != null)
      {
        foreach (var extDiscountCard in ext.DiscountCards)
        {
          var discountCard = new DiscountCard
          {
            cardNumber = extDiscountCard.CardNumber,
            cardOwner = extDiscountCard.CardOwner
          };

          List<DiscountCard> discountCardsList;
          // The first card for an id creates the list, and later cards append to it.
          if (!discountCards.TryGetValue(extDiscountCard.DiscountId, out discountCardsList))
          {
            discountCardsList = new List<DiscountCard>();
            discountCards.Add(extDiscountCard.DiscountId, discountCardsList);
          }
          discountCardsList.Add(discountCard);
        }
      }

      if (ext.Discounts != null)
      {
        foreach (ExternalDiscount extDiscount in ext.Discounts)
        {
          Discount discount = new Discount
          {
            discountId = extDiscount.DiscountId,
            name = extDiscount.Name,
            checkName = extDiscount.CheckName,
            discountValue = extDiscount.DiscountValue.GetValueOrFakeDefault(),
            discountPeriodId = extDiscount.DiscountPeriodId,
            deleted = extDiscount.Deleted.GetValueOrFakeDefault(),
            type = extDiscount.DiscountType,
            isManual = extDiscount.IsManual,
            isCard = extDiscount.IsCard,
            isAutomatic = extDiscount.IsAutomatic,
            isCategorisedDiscount = extDiscount.CategorisedDiscountImportType.GetValueOrFakeDefault(),
            canBeAppliedSelectively = extDiscount.CanBeAppliedSelectively,
            minOrderSum = extDiscount.MinOrderSum,
          };

          List<DiscountCard> discountCardsList;
          // Each discount gets its own copy of the grouped list, so two discounts with the same id
          // do not share one list object. A discount with no cards keeps discountCards as
          // constructed.
          if (discountCards.TryGetValue(extDiscount.DiscountId, out discountCardsList))
          {
            discount.discountCards = new List<DiscountCard>(discountCardsList);
          }

          // DiscountByCategory keys are category ids as text and become ints through
          // Convert.ToInt32. For example, {"12": 5} gives productCategories [12] and
          // categoryDiscountValues [5], and the two lists stay index-aligned. A non-numeric key
          // throws FormatException.
          if (extDiscount.DiscountByCategory != null)
          {
            discount.productCategories = new List<int>(extDiscount.DiscountByCategory.Count);
            discount.categoryDiscountValues = new List<decimal>(extDiscount.DiscountByCategory.Count);
            foreach (var keyValuePair in extDiscount.DiscountByCategory)
            {
              discount.productCategories.Add(System.Convert.ToInt32(keyValuePair.Key));
              discount.categoryDiscountValues.Add(keyValuePair.Value);
            }
          }

          discInfo.discounts.Add(discount);
        }
      }

      return discInfo;
    }

    /// <summary>
    /// Minutes since midnight: 13:45 gives 13 * 60 + 45 = 825. Seconds and the date are ignored.
    /// </summary>
    private static int GetMinutes(DateTime time)
    {
      return time.Hour * 60 + time.Minute;
    }

    /// <summary>
    /// Inverse of GetMinutes, placed on today's local date: 825 gives today at 13:45. A value of
    /// 1440 or more rolls over into the next day.
    /// </summary>
    private static DateTime SetMinutes(int minutes)
    {
      return DateTime.Now.Date.AddMinutes(minutes);
    }

    /// <summary>
    /// Builds ExternalDiscountInfo from DiscountInfo, or returns null for null input. Cards are not
    /// kept under their discounts on the external side. They are flattened into one DiscountCards
    /// list, each tagged with its discount's id, and the other direction groups them back.
    /// </summary>
    public static ExternalDiscountInfo Convert(DiscountInfo info)
    {
      if (info == null)
      {
        return null;
      }
      ExternalDiscountInfo extInfo = new ExternalDiscountInfo();

      extInfo.MergeDiscountCards = info.skipDiscountDiscountCards;
      if (info.discountPeriods != null)
      {
        // Periods is created only when discountPeriods is non-null, so otherwise it stays
        // unassigned.
        extInfo.Periods = new List<ExternalDiscountPeriod>(info.discountPeriods.Count);
        foreach (DiscountPeriod period in info.discountPeriods)
        {
          ExternalDiscountPeriod extPeriod = new ExternalDiscountPeriod
          {
            PeriodName = period.name, 
            PeriodId = period.discountPeriodId
          };

          // TimePeriods is built only for periods with at least one interval. periodStarts and
          // periodEnds are read at the same index and turned back into times on today's date.
          if (period.GetPeriodsCount() > 0)
          {
            extPeriod.TimePeriods = new List<DateInterval>(period.GetPeriodsCount());
            for (int i = 0; i < period.GetPeriodsCount(); i++)
            {
              extPeriod.TimePeriods.Add(new DateInterval(SetMinutes(period.periodStarts[i]), SetMinutes(period.periodEnds[i])));
            }
          }


          // Days of week go into a HashSet, so a repeated day is stored once.
          if(period.daysOfWeek != null)
          {
            extPeriod.DaysOfWeek = new HashSet<int>();
            CollectionHelper.AddRange(extPeriod.DaysOfWeek, period.daysOfWeek);
          }

          extInfo.Periods.Add(extPeriod);
        }
      }

      if (info.discounts != null)
      {
        extInfo.Discounts = new List<ExternalDiscount>(info.discounts.Count);
        foreach (Discount discount in info.discounts)
        {
          ExternalDiscount extDiscount = new ExternalDiscount
          {
            DiscountId = discount.discountId,
            Deleted = discount.deleted,
            CheckName = discount.checkName,
            Name = discount.name,
            DiscountValue = discount.discountValue,
            DiscountType = discount.type,
            DiscountPeriodId = discount.discountPeriodId,
            Mask = discount.mask,
            IsManual = discount.isManual,
            IsCard = discount.isCard,
            IsAutomatic = discount.isAutomatic,
            CategorisedDiscountImportType = discount.isCategorisedDiscount,
            CanBeAppliedSelectively = discount.canBeAppliedSelectively,
            MinOrderSum = discount.minOrderSum
          };

          // If the categorised type equals CATEGORISED_DISCOUNT_NOT_APPLAY, the categories are
          // listed as ignored, as an empty list when there are none, and DiscountByCategory is not
          // filled. Otherwise the categories become DiscountByCategory entries.
          if (discount.isCategorisedDiscount == MappingConst.CATEGORISED_DISCOUNT_NOT_APPLAY.Id)
          {
            extDiscount.IgnoredProductCategories = new List<int>();
            if (discount.productCategories != null)
            {
              foreach (var productCategory in discount.productCategories)
              {
                extDiscount.IgnoredProductCategories.Add(productCategory);
              }
            }
          }
          else if (discount.productCategories != null)
          {
            // Keys are category ids as text. If categoryDiscountValues has entries, the value at
            // the same index is used; if it is null or empty, every category gets the discount's
            // overall discountValue. For example, categories [5, 7] with no per-category values
            // and discountValue 10 give {"5": 10, "7": 10}. A repeated category id throws
            // ArgumentException from Dictionary.Add.
            extDiscount.DiscountByCategory = new Dictionary<string, decimal>(discount.productCategories.Count);
            for (int i = 0; i < discount.productCategories.Count; i++)
            {
              decimal discVal = discount.discountValue;
              if (discount.categoryDiscountValues != null && discount.categoryDiscountValues.Count > 0)
              {
                discVal = discount.categoryDiscountValues[i];
              }
              extDiscount.DiscountByCategory.Add(discount.productCategories[i].ToString(), discVal);
            }
          }
          
          if (discount.discountCards != null)
          {
            // DiscountCards is created on first use, so it stays null when no discount has cards.
            if (extInfo.DiscountCards == null)
            {
              extInfo.DiscountCards = new List<ExternalDiscountCard>();
            }
            foreach (var discountCard in discount.discountCards)
            {
              var extCard = new ExternalDiscountCard
              {
                CardNumber = discountCard.cardNumber, CardOwner = discountCard.cardOwner,
                DiscountId = discount.discountId
              };
              extInfo.DiscountCards.Add(extCard);
            }
          }

          extInfo.Discounts.Add(extDiscount);
        }
      }

      return extInfo;
    }

    /// <summary>
    /// Returns null when ItemsInternal is null. Otherwise each item is mapped through the
    /// Announcement overload.
    /// </summary>
    public static List<ExternalAnnouncement> Convert(AnnouncementList announcements)
    {
      if (announcements.ItemsInternal == null)
      {
        return null;
      }
      return announcements.Items.Select(Convert).ToList();
    }

    /// <summary>
    /// Wraps external announcements into a full-import list stamped with the current local time.
    /// PointOfSaleId takes the first department of each announcement that has one, so the last such
    /// announcement wins: departments [A], none, [B] leave B. When no announcement has a
    /// department, "?" is used.
    /// </summary>
    public static AnnouncementList Convert(List<ExternalAnnouncement> announcements)
    {
      AnnouncementList announcementList = new AnnouncementList
        {
          ExportDate = DateTime.Now, 
          ImportType = MappingConst.REFERENCE_IMPORT_FULL.Id
        };
      
      foreach (var extAnnouncement in announcements)
      {
        announcementList.ItemsAddItem(Convert(extAnnouncement));
        if (extAnnouncement.Departments != null && extAnnouncement.Departments.Count > 0)
        {
          announcementList.PointOfSaleId = extAnnouncement.Departments[0];
        }
      }
      if (string.IsNullOrEmpty(announcementList.PointOfSaleId))
      {
        announcementList.PointOfSaleId = "?";
      }
      return announcementList;
    }

    /// <summary>
    /// Field-by-field copy. The external DateTo comes from NullableDateTo, and the department, role
    /// and user lists come from their Internal properties.
    /// </summary>
    public static ExternalAnnouncement Convert(Announcement announcement)
    {
      return new ExternalAnnouncement
        {
          Id = announcement.Id,
          Deleted = announcement.Deleted,
          DateFrom = announcement.DateFrom,
          DateTo = announcement.NullableDateTo,
          Priority = announcement.Priority,
          VisibleInFront = announcement.VisibleInFront,
          VisibleInOffice = announcement.VisibleInOffice,
          ShowTime = announcement.ShowTime,
          TextFormatted = announcement.TextFormatted,
          Departments = announcement.DepartmentsInternal,
          Roles = announcement.RolesInternal,
          Users = announcement.UsersInternal
        };
    }

    /// <summary>
    /// Reverse copy. DateFrom is unwrapped from a nullable value, and DateTo is written into
    /// NullableDateTo.
    /// </summary>
    public static Announcement Convert(ExternalAnnouncement announcement)
    {
      return new Announcement
        {
          Id = announcement.Id,
          Deleted = announcement.Deleted,
          DateFrom = announcement.DateFrom.GetValueOrFakeDefault(),
          NullableDateTo = announcement.DateTo,
          Priority = announcement.Priority,
          VisibleInFront = announcement.VisibleInFront,
          VisibleInOffice = announcement.VisibleInOffice,
          ShowTime = announcement.ShowTime,
          TextFormatted = announcement.TextFormatted,
          DepartmentsInternal = announcement.Departments,
          RolesInternal = announcement.Roles,
          UsersInternal = announcement.Users
        };
    }

    /// <summary>
    /// Returns null when ItemsInternal is null. Otherwise each program is mapped through the
    /// IncentiveProgram overload.
    /// </summary>
    public static List<ExternalIncentiveProgram> Convert(IncentivePrograms programs)
    {
      if (programs.ItemsInternal == null)
      {
        return null;
      }
      return programs.Items.Select(Convert).ToList();
    }

    /// <summary>
    /// Wraps programs the same way as the announcement list: full import, the current time,
    /// PointOfSaleId from the last program with a department, and "?" if no program has one.
    /// </summary>
    public static IncentivePrograms Convert(List<ExternalIncentiveProgram> programs)
    {
      IncentivePrograms incentiveProgramList = new IncentivePrograms
        {
          ExportDate = DateTime.Now, 
          ImportType = MappingConst.REFERENCE_IMPORT_FULL.Id
        };

      foreach (var extProgram in programs)
      {
        incentiveProgramList.ItemsAddItem(Convert(extProgram));
        if (extProgram.Departments != null && extProgram.Departments.Count > 0)
        {
          incentiveProgramList.PointOfSaleId = extProgram.Departments[0];
        }
      }
      if (string.IsNullOrEmpty(incentiveProgramList.PointOfSaleId))
      {
        incentiveProgramList.PointOfSaleId = "?";
      }

      return incentiveProgramList;
    }

    /// <summary>
    /// Integer codes stored on the program become enum values through the Convert*Type helpers,
    /// which throw ArgumentException on an unknown code. The single CookingPlaceId is wrapped in a
    /// one-element list. The two compensation maps are built after the initializer.
    /// </summary>
    public static ExternalIncentiveProgram Convert(IncentiveProgram program)
    {
      ExternalIncentiveProgram result = new ExternalIncentiveProgram
        {
          Id = program.Id, 
          Name = program.Name, 
          Deleted = program.Deleted,
          Comment = program.Comment,
          Active = program.Active,
          Informational = program.Informational,
          AvailableFrom = program.AvailableFrom,
          AvailableTo = program.NullableAvailableTo, 
          Employees = program.EmployeesInternal, 
          IncentiveType = ConvertIncentiveType(program.IncentiveType),
          CookingPlaceIds = new List<string> { program.CookingPlaceId },
          CalculationType = ConvertCalculationType(program.CalculationType),
          CompensationType = ConvertCompensationType(program.CompensationType),
          FixedCompensationValue = program.FixedCompensationValueInternal,
          RevenueCalculationType = ConvertRevenueCalculationType(program.RevenueCalculationType),
          RevenueKPIType = ConvertRevenueKpiType(program.RevenueKPIType),
          RevenuePayOnce = program.NullableRevenuePayOnce,
          RevenueStartDate = program.NullableRevenueStartDate,
          RevenueEndDate = program.NullableRevenueEndDate,
          RevenueAmountTypeFrom = program.RevenueAmountTypeFrom,
          DistributionType = ConvertDistributionType(program.DistributionType),
          QuantityPayOnce = program.NullableQuantityPayOnce,
          Departments = program.DepartmentsInternal,
          SelectedRoles = program.SelectedRolesInternal,
          SearchInfo = ConvertSearchType(program.SearchInfo),
          PaymentTypes = program.PaymentTypesInternal,
          SearchInfoItems = program.SearchInfoItemsInternal,
          MainProgram = program.MainProgram
        };

      // Revenue items are split into two maps keyed by threshold, one holding the compensation and
      // one the name. A repeated threshold overwrites the earlier entry in both maps.
      if (program.RevenueCompensationMapInternal != null)
      {
        result.RevenueCompensationMap = new Dictionary<decimal, decimal>();
        result.RevenueNames = new Dictionary<decimal, string>();
        foreach (var item in program.RevenueCompensationMapInternal)
        {
          result.RevenueCompensationMap[item.ThresholdValueInternal] = item.CompensationInternal;
          result.RevenueNames[item.ThresholdValueInternal] = item.Name;
        }
      }

      // Quantity items are keyed by ItemId, with amount and compensation paired in an
      // AmountPercent. A repeated ItemId keeps the last item.
      if (program.QuantityCompensationMapInternal != null)
      {
        result.QuantityCompensationMap = new Dictionary<string, AmountPercent>();

        foreach (var item in program.QuantityCompensationMapInternal)
        {
          result.QuantityCompensationMap[item.ItemId] = new AmountPercent(item.AmountInternal, item.CompensationInternal);
        }
      }

      return result;
    }

    /// <summary>
    /// Reverse mapping: enum settings become integer codes through the Convert overloads. Only the
    /// first cooking place id is kept, or null when the list is empty, so any further ids are lost.
    /// RevenuePayOnce is written twice, once unwrapped and once as the nullable value.
    /// </summary>
    public static IncentiveProgram Convert(ExternalIncentiveProgram program)
    {
      IncentiveProgram result = new IncentiveProgram
        {
          Id = program.Id, 
          Name = program.Name, 
          Deleted = program.Deleted,
          Comment = program.Comment,
          Active = program.Active,
          Informational = program.Informational,
          AvailableFrom = program.AvailableFrom.GetValueOrFakeDefault(),
          NullableAvailableTo = program.AvailableTo,
          EmployeesInternal = program.Employees,
          IncentiveType = Convert(program.IncentiveType),
          CookingPlaceId = program.CookingPlaceIds.FirstOrDefault(),
          CalculationType = Convert(program.CalculationType),
          CompensationType = Convert(program.CompensationType),
          FixedCompensationValueInternal = program.FixedCompensationValue.GetValueOrFakeDefault(),
          RevenueCalculationType = Convert(program.RevenueCalculationType),
          RevenueKPIType = Convert(program.RevenueKPIType),
          RevenuePayOnce = program.RevenuePayOnce.GetValueOrFakeDefault(),
          NullableRevenuePayOnce = program.RevenuePayOnce,
          NullableRevenueStartDate = program.RevenueStartDate,
          NullableRevenueEndDate = program.RevenueEndDate,
          RevenueAmountTypeFrom = program.RevenueAmountTypeFrom,
          DistributionType = Convert(program.DistributionType),
          NullableQuantityPayOnce = program.QuantityPayOnce,
          DepartmentsInternal = program.Departments,
          SelectedRolesInternal = program.SelectedRoles,
          SearchInfo = Convert(program.SearchInfo),
          PaymentTypesInternal = program.PaymentTypes,
          MainProgram = program.MainProgram,
          SearchInfoItemsInternal = program.SearchInfoItems
        };

      // Compensation entries are built first, keyed by threshold, and names are then attached by
      // matching threshold. RevenueNames must be non-null whenever the map is. A name whose
      // threshold has no compensation is ignored: {100: 5} with names {100: "Base", 200: "X"}
      // yields one item at 100 with compensation 5 named "Base".
      if (program.RevenueCompensationMap != null)
      {
        Dictionary<decimal, RevenueCompensationItem> items = new Dictionary<decimal, RevenueCompensationItem>();
        
        foreach (KeyValuePair<decimal, decimal> item in program.RevenueCompensationMap)
        {
          items[item.Key] = new RevenueCompensationItem
            {
              ThresholdValueInternal = item.Key, 
              CompensationInternal = item.Value
            };
        }

        foreach (KeyValuePair<decimal, string> item in program.RevenueNames)
        {
          RevenueCompensationItem compensationItem;
          if (items.TryGetValue(item.Key, out compensationItem))
          {
            compensationItem.Name = item.Value;
          }
        }

        result.RevenueCompensationMapInternal = items.Values.ToList();
      }

      // Each map entry becomes a QuantityCompensationItem, with its nullable amount and value
      // unwrapped.
      if (program.QuantityCompensationMap != null)
      {
        result.QuantityCompensationMapInternal = new List<QuantityCompensationItem>();

        foreach (KeyValuePair<string, AmountPercent> item in program.QuantityCompensationMap)
        {
          result.QuantityCompensationMapInternal.Add(new QuantityCompensationItem
            {
              ItemId = item.Key,
              AmountInternal = item.Value.Amount.GetValueOrFakeDefault(), 
              CompensationInternal = item.Value.Value.GetValueOrFakeDefault()
            });
        }
      }

      return result;
    }

    /// <summary>
    /// Code to IncentiveType: 0 personal revenue, 1 cooking place type revenue, 2 order, 3 courier
    /// order. Any other value throws ArgumentException naming the value.
    /// </summary>
    public static IncentiveType ConvertIncentiveType(int incentiveType)
    {
      switch (incentiveType)
      {
        case 0:
          return IncentiveType.PERSONAL_REVENUE;
        case 1:
          return IncentiveType.COOKING_PLACE_TYPE_REVENUE;
        case 2:
          return IncentiveType.ORDER;
        case 3:
          return IncentiveType.COURIER_ORDER;
        default:
          throw new ArgumentException("incentiveType=" + incentiveType);
      }
    }

    /// <summary>
    /// Inverse of ConvertIncentiveType, so ORDER gives 2. Any value outside the four mapped ones
    /// throws ArgumentException.
    /// </summary>
    public static int Convert(IncentiveType incentiveType)
    {
      if (incentiveType == IncentiveType.PERSONAL_REVENUE)
      {
        return 0;
      }
      if (incentiveType == IncentiveType.COOKING_PLACE_TYPE_REVENUE)
      {
        return 1;
      }
      if (incentiveType == IncentiveType.ORDER)
      {
        return 2;
      }
      if (incentiveType == IncentiveType.COURIER_ORDER)
      {
        return 3;
      }
      throw new ArgumentException("incentiveType=" + incentiveType);
    }

    /// <summary>
    /// 0 is FIXED and 1 is PERCENT; any other code throws ArgumentException.
    /// </summary>
    public static CalculationType ConvertCalculationType(int calculationType)
    {
      switch (calculationType)
      {
        case 0:
          return CalculationType.FIXED;
        case 1:
          return CalculationType.PERCENT;
        default:
          throw new ArgumentException("calculationType=" + calculationType);
      }
    }

    /// <summary>
    /// Inverse of ConvertCalculationType: FIXED gives 0 and PERCENT gives 1. Anything else throws.
    /// </summary>
    public static int Convert(CalculationType calculationType)
    {
      if (calculationType == CalculationType.FIXED)
      {
        return 0;
      }
      if (calculationType == CalculationType.PERCENT)
      {
        return 1;
      }
      throw new ArgumentException("calculationType=" + calculationType);
    }

    /// <summary>
    /// 0 fixed payment, 1 revenue level, 2 quantity; any other code throws ArgumentException.
    /// </summary>
    public static CompensationType ConvertCompensationType(int compensationType)
    {
      switch (compensationType)
      {
        case 0:
          return CompensationType.FIXED_PAYMENT;
        case 1:
          return CompensationType.REVENUE_LEVEL;
        case 2:
          return CompensationType.QUANTITY;
        default:
          throw new ArgumentException("compensationType=" + compensationType);
      }
    }

    /// <summary>
    /// Inverse of ConvertCompensationType, so QUANTITY gives 2. An unmapped value throws.
    /// </summary>
    public static int Convert(CompensationType compensationType)
    {
      if (compensationType == CompensationType.FIXED_PAYMENT)
      {
        return 0;
      }
      if (compensationType == CompensationType.REVENUE_LEVEL)
      {
        return 1;
      }
      if (compensationType == CompensationType.QUANTITY)
      {
        return 2;
      }
      throw new ArgumentException("compensationType=" + compensationType);
    }

    /// <summary>
    /// 0 period, 1 shift, 2 all, 3 month; any other code throws ArgumentException.
    /// </summary>
    public static RevenueCalculationType ConvertRevenueCalculationType(int revenueCalculationType)
    {
      switch (revenueCalculationType)
      {
        case 0:
          return RevenueCalculationType.PERIOD;
        case 1:
          return RevenueCalculationType.SHIFT;
        case 2:
          return RevenueCalculationType.ALL;
        case 3:
          return RevenueCalculationType.MONTH;
        default:
          throw new ArgumentException("revenueCalculationType=" + revenueCalculationType);
      }
    }

    /// <summary>
    /// Inverse of ConvertRevenueCalculationType, so MONTH gives 3. An unmapped value throws.
    /// </summary>
    public static int Convert(RevenueCalculationType revenueCalculationType)
    {
      if (revenueCalculationType == RevenueCalculationType.PERIOD)
      {
        return 0;
      }
      if (revenueCalculationType == RevenueCalculationType.SHIFT)
      {
        return 1;
      }
      if (revenueCalculationType == RevenueCalculationType.ALL)
      {
        return 2;
      }
      if (revenueCalculationType == RevenueCalculationType.MONTH)
      {
        return 3;
      }
      throw new ArgumentException("revenueCalculationType=" + revenueCalculationType);
    }

    /// <summary>
    /// 0 revenue per hour, 1 percent of total revenue; any other code throws ArgumentException.
    /// </summary>
    public static RevenueKpiType ConvertRevenueKpiType(int revenueKpiType)
    {
      switch (revenueKpiType)
      {
        case 0:
          return RevenueKpiType.REVENUE_PER_HOUR;
        case 1:
          return RevenueKpiType.PERCENT_OF_TOTAL_REVENUE;
        default:
          throw new ArgumentException("revenueKpiType=" + revenueKpiType);
      }
    }

    /// <summary>
    /// Inverse of ConvertRevenueKpiType. An unmapped value throws.
    /// </summary>
    public static int Convert(RevenueKpiType revenueKpiType)
    {
      if (revenueKpiType == RevenueKpiType.REVENUE_PER_HOUR)
      {
        return 0;
      }
      if (revenueKpiType == RevenueKpiType.PERCENT_OF_TOTAL_REVENUE)
      {
        return 1;
      }
      throw new ArgumentException("revenueKpiType=" + revenueKpiType);
    }

    /// <summary>
    /// 0 everyone, 1 uniform; any other code throws ArgumentException.
    /// </summary>
    public static DistributionType ConvertDistributionType(int distributionType)
    {
      switch (distributionType)
      {
        case 0:
          return DistributionType.EVERYONE;
        case 1:
          return DistributionType.UNIFORM;
        default:
          throw new ArgumentException("distributionType=" + distributionType);
      }
    }

    /// <summary>
    /// Inverse of ConvertDistributionType. An unmapped value throws.
    /// </summary>
    public static int Convert(DistributionType distributionType)
    {
      if (distributionType == DistributionType.EVERYONE)
      {
        return 0;
      }
      if (distributionType == DistributionType.UNIFORM)
      {
        return 1;
      }
      throw new ArgumentException("distributionType=" + distributionType);
    }

    /// <summary>
    /// 0 all menu, 1 group, 2 category, 3 product; any other code throws ArgumentException.
    /// </summary>
    public static SearchType ConvertSearchType(int searchType)
    {
      switch (searchType)
      {
        case 0:
          return SearchType.ALL_MENU;
        case 1:
          return SearchType.GROUP;
        case 2:
          return SearchType.CATEGORY;
        case 3:
          return SearchType.PRODUCT;
        default:
          throw new ArgumentException("searchType=" + searchType);
      }
    }

    /// <summary>
    /// Inverse of ConvertSearchType, so PRODUCT gives 3. An unmapped value throws.
    /// </summary>
    public static int Convert(SearchType searchType)
    {
      if (searchType == SearchType.ALL_MENU)
      {
        return 0;
      }
      if (searchType == SearchType.GROUP)
      {
        return 1;
      }
      if (searchType == SearchType.CATEGORY)
      {
        return 2;
      }
      if (searchType == SearchType.PRODUCT)
      {
        return 3;
      }
      throw new ArgumentException("searchType=" + searchType);
    }

    /// <summary>
    /// Copies employee staff info into an ExternalUser, or returns null for null input. RoleId is
    /// set from role's text form only when role is non-null; otherwise it is left unset.
    /// </summary>
    public static ExternalUser Convert(EmployeeStaffInfo staffInfo)
    {
      if (staffInfo == null)
      {
        return null;
      }
      var externalUser = new ExternalUser
      {
        Id = staffInfo.id,
        FirstName = staffInfo.firstName,
        MiddleName = staffInfo.middleName,
        LastName = staffInfo.lastName,
        Company = staffInfo.company,
        Client = staffInfo.client,
        AccessFrom = staffInfo.accessFrom,
        Birthday = staffInfo.birthday,
        BlockedFrom = staffInfo.blockedFrom,
        BlockReason = staffInfo.blockReason,
        Card = staffInfo.card,
        DepartmentId = staffInfo.department,
        Code = staffInfo.code,
        Inn = staffInfo.inn,
        DocumentNumber = staffInfo.documentNumber,
        SystemName = staffInfo.systemName
      }; 

      if (staffInfo.role != null)
      {
        externalUser.RoleId = staffInfo.role.ToString();
      }
      return externalUser;
    }

    /// <summary>
    /// Reverse copy, or null for null input. RoleId is written into RoleXML rather than into role.
    /// </summary>
    public static EmployeeStaffInfo Convert(ExternalUser extUser)
    {
      if (extUser == null)
      {
        return null;
      }
      EmployeeStaffInfo staffInfo = new EmployeeStaffInfo
      {
        id = extUser.Id,
        accessFrom = extUser.AccessFrom,
        birthday = extUser.Birthday,
        blockedFrom = extUser.BlockedFrom,
        blockReason = extUser.BlockReason,
        card = extUser.Card,
        department = extUser.DepartmentId,
        firstName = extUser.FirstName,
        lastName = extUser.LastName,
        middleName = extUser.MiddleName,
        RoleXML = extUser.RoleId,
        company = extUser.Company,
        client = extUser.Client,
        code = extUser.Code,
        inn = extUser.Inn,
        documentNumber = extUser.DocumentNumber,
        systemName = extUser.SystemName
      };

      return staffInfo;
    }

    /// <summary>
    /// Builds Staff for the given business date. Users are converted through the ExternalUser
    /// overload. Employees, roles and departments are each sorted right after they are built,
    /// unless sortMode is SORT_DEFAULT. The Users, Roles and Departments collections are iterated
    /// without null checks.
    /// </summary>
    public static Staff Convert(ExternalStaff extStaff, DateTime date, MenuSortMode sortMode)
    {
      if (extStaff == null)
      {
        return null;
      }
      Staff staff = new Staff
      {
        pointOfSaleId = extStaff.PointOfSaleId,
        businessDate = date,
        employeeEnum = new List<EmployeeStaffInfo>(),
        roleEnum = new List<RoleInfo>(),
        departmentEnum = new List<DepartmentInfo>()
      };

      foreach (var extUser in extStaff.Users)
      {
        staff.employeeEnum.Add(Convert(extUser));
      }

      if (sortMode != MenuSortMode.SORT_DEFAULT)
      {
        // Name mode orders by lastName only when both compared employees have one. If either
        // lastName is null or empty, that pair is ordered by id, and every other non-default mode
        // orders by id.
        staff.employeeEnum.Sort((p1, p2) =>
          {
            return (sortMode != MenuSortMode.SORT_BY_NAME || string.IsNullOrEmpty(p1.lastName) || string.IsNullOrEmpty(p2.lastName))
              ? p1.id.CompareTo(p2.id)
              : p1.lastName.CompareTo(p2.lastName);
          });
      }

      foreach (var extRole in extStaff.Roles)
      {
        RoleInfo role = new RoleInfo
        {
          id = extRole.Id,
          name = extRole.Name,
          maximumAttendanceTime = extRole.MaximumAttendanceTime
        };
        staff.roleEnum.Add(role);
      }

      if (sortMode != MenuSortMode.SORT_DEFAULT)
      {
        staff.roleEnum.Sort((p1, p2) =>
          {
            // Name mode compares role names; any other non-default mode compares ids.
            return (sortMode != MenuSortMode.SORT_BY_NAME ? p1.id.CompareTo(p2.id) : p1.Name.CompareTo(p2.Name));
          });
      }

      foreach (var extDepartment in extStaff.Departments)
      {
        DepartmentInfo department = new DepartmentInfo
        {
          id = extDepartment.Id,
          name = extDepartment.Name
        };
        // Each role's correction keeps only the time of day, formatted as HH:mm:ss (for example
        // 08:30:00); the date part is dropped.
        if (extDepartment.TimeCorrectionMap != null)
        {
          foreach (var item in extDepartment.TimeCorrectionMap)
          {
            department.AddTimeCorrections(new braratroWelveDexInterface.TimeCorrectionInfo
            {
              RoleId = item.Key,
              From = item.Value.From.GetValueOrFakeDefault().ToString("HH:mm:ss"),
              To = item.Value.To.GetValueOrFakeDefault().ToString("HH:mm:ss")
            });
          }
        }
        staff.departmentEnum.Add(department);
      }

      if (sortMode != MenuSortMode.SORT_DEFAULT)
      {
        staff.departmentEnum.Sort((p1, p2) =>
          {
            // Name mode compares department names; any other non-default mode compares ids.
            return (sortMode != MenuSortMode.SORT_BY_NAME ? p1.id.CompareTo(p2.id) : p1.Name.CompareTo(p2.Name));
          });
      }

      return staff;
    }

    /// <summary>
    /// Builds ExternalStaff for staff.pointOfSaleId from departments with their time corrections,
    /// then roles, then users. Each list is written in the order it has in staff.
    /// </summary>
    public static ExternalStaff Convert(Staff staff, MenuSortMode sortMode)
    {
      ExternalStaff extStaff = new ExternalStaff(staff.pointOfSaleId);

      foreach (var department in staff.departmentEnum)
      {
        var extDepartment = new ExternalDepartment
        {
          Name = department.name,
          Id = department.id
        };
        // Corrections are parsed back from HH:mm:ss with ParseExact, so each DateInterval holds
        // today's date with that time. A malformed string throws FormatException, and a repeated
        // RoleId throws ArgumentException from Dictionary.Add.
        if (department.timeCorrections != null && department.timeCorrections.Count > 0)
        {
          extDepartment.TimeCorrectionMap = new Dictionary<int, DateInterval>();
          foreach (braratroWelveDexInterface.TimeCorrectionInfo tcInfo in department.timeCorrections)
          {
            extDepartment.TimeCorrectionMap.Add(tcInfo.RoleId,
              new DateInterval { 
                From = DateTime.ParseExact(tcInfo.from, "HH:mm:ss", null), 
                To = DateTime.ParseExact(tcInfo.to, "HH:mm:ss", null) });
          }
        }
        extStaff.Departments.Add(extDepartment);
      }

      var roles = staff.roleEnum.Select(role => new ExternalRole
      {
        Name = role.name,
        Id = role.id,
        MaximumAttendanceTime = role.maximumAttendanceTime
      });
      foreach (ExternalRole extRole in roles)
      {
        extStaff.Roles.Add(extRole);
      }

      // Employees go through the EmployeeStaffInfo overload. A null employee converts to null and
      // is filtered out here, so it adds no user.
      var users = staff.employeeEnum.Select(Convert).Where(extUser => extUser != null);
      foreach (ExternalUser extUser in users)
      {
        extStaff.Users.Add(extUser);
      }

      return extStaff;
    }

    /// <summary>
    /// Builds the identifier from the name parts and an optional birthday wrapped in DateInfo; a
    /// null birthday stays null. Code is set after construction.
    /// </summary>
    public static UserFIOBIdentifier Convert(UserFIOB userFIOB)
    {
      if (userFIOB == null)
        return null;

      return new UserFIOBIdentifier(userFIOB.firstName, userFIOB.lastName, userFIOB.middleName,
        userFIOB.birthday == null ? null : new DateInfo(userFIOB.birthday.Value))
      {
        Code = userFIOB.code
      };
    }

    /// <summary>
    /// Reverse mapping: a DateInfo birthday is turned back into a date with ToDateTime, and a null
    /// one stays null.
    /// </summary>
    public static UserFIOB Convert(UserFIOBIdentifier userId)
    {
      if (userId == null)
        return null;

      return new UserFIOB
        {
          firstName = userId.FirstName,
          lastName = userId.LastName,
          middleName = userId.MiddleName,
          birthday = userId.Birthday == null ? null : userId.Birthday.ToDateTime(),
          code = userId.Code
        };
    }
  }

}
