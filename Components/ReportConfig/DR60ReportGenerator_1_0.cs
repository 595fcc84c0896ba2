/*
 * Report generator for the DR60 device. It maps each input style to a stylesheet in the DR60
 * driver_1_0 resource set, and extracts that set after the build and common resources.
 */
using System.IO;
using Components.ReportConfig.Util;

namespace Components.ReportConfig
{
  public class DR60ReportGenerator_1_0 : AbstractReport
  {
    public override Device.Type DeviceType
    {
      get
      {
        return Device.Type.DR60;
      }
    }

    public DR60ReportGenerator_1_0(decimal driverVersion) : base(driverVersion)
    {}

    protected override FileInfo XslModel(StyleSheet.Type type)
    {
      // For example, the SCL style maps to the key "SCLModel__xsl", which resolves to SCLModel.xsl
      // under DR60/driver_1_0.
      return GetFileInfo<Resources.DR60.driver_1_0.Resources>(StyleSheet.DEFAULT_REPORT_MODELS[type]);
    }

    protected override void LoadResources()
    {
      base.LoadResources();
      LoadResourcesFrom<Resources.DR60.driver_1_0.Resources>();
    }
  }
}
