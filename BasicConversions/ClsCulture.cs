/*
 * Holds mutable shared separator characters and the default decimal-place count.
 */
namespace BasicConversions
{
    public static class ClsCulture
    {
        public static char CDecimalsSeparator = ',';
        public static char CThousandsSeparator = '.';
        public static int IDecimalPlaces = 2;
    }
}
