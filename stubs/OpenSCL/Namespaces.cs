// Stands in for namespaces of the SCL libraries that the code imports but takes no type from.
namespace LibOpenSCL
{
    internal class Marker
    {
    }
}

namespace LibOpenSCL.Exceptions
{
    internal class Marker
    {
    }
}

namespace OpenSCL.TypeMapping
{
    internal class Marker
    {
    }
}

namespace IEC61850.Common
{
    internal class Marker
    {
    }
}
