using System;

namespace braratroWelveDexInterface
{
    public static class XMLHelper
    {
        /// <summary>
        /// The value that a date field of an exchange file holds when it was never set.
        /// </summary>
        public static readonly DateTime nullDate = DateTime.MinValue;
    }
}
