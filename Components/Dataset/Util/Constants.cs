/*
 * Declares two public integer constants, each set to 32, for shared default limits.
 */
using IEC61850.Common;
using IEC61850.SCL;

namespace Components.Dataset.Util
{
    public class Constants
    {
        public const int DEFAULT_MAX_LENGTH_DATASET_NAME = 32;
        public const int DEFAULT_MAX_FAST_GOOSE_DATASET = 32;
    }
}
