/*
 * Maps a device type to its report generator, and returns null for any device other than DR60. The
 * driver version is passed through without choosing the class.
 */
using Components.ReportConfig.Util;

namespace Components.ReportConfig
{
  public static class ReportFactory
  {
    public static AbstractReport Create(Device.Type device, decimal driverVersion)
    {
      switch (device)
      {
        case Device.Type.DR60:
          return DR60Constructor(driverVersion);
      }

      return null;
    }

    private static AbstractReport DR60Constructor(decimal driverVersion)
    {
      return new DR60ReportGenerator_1_0(driverVersion);
    }
  }
}
