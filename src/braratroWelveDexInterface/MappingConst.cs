namespace braratroWelveDexInterface
{
    /// <summary>
    /// The codes that the exchange files use for import and discount modes.
    /// </summary>
    public class MappingConst
    {
        /// <summary>
        /// A reference list that replaces the whole list on the other side.
        /// </summary>
        public static readonly MappingConst REFERENCE_IMPORT_FULL = new MappingConst(1);

        /// <summary>
        /// A discount that does not apply to its product categories.
        /// </summary>
        public static readonly MappingConst CATEGORISED_DISCOUNT_NOT_APPLAY = new MappingConst(2);

        private MappingConst(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }
}
