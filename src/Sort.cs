/*
 * Sort-mode enumerations for menus and for sales, with NOT_SORT as zero in both.
 */
namespace bradaRen
{
    public enum MenuSortMode
    {
        NOT_SORT = 0,
        SORT_DEFAULT = 1,
        SORT_BY_NAME = 2,
        SORT_BY_ID = 3
    }

    public enum SaleSortMode
    {
        NOT_SORT = 0,
        SORT_NUMBER = 1,
        SORT_OPEN_TIME = 2,
        SORT_CLOSE_TIME = 3
    }
}
