/*
 * A list of Log entries that reduces to one overall status, the most severe one present.
 */
using Components.ReportConfig.Objects;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Components.ReportConfig.Objects
{
  public class Logs : List<Log>
  {
    /// <summary>
    /// Ordered from most to least severe.
    /// </summary>
    private static List<Log.Status.Type> StatusCriticalOrder;

    static Logs()
    {
      StatusCriticalOrder = new List<Log.Status.Type>();
      StatusCriticalOrder.Add(Log.Status.Type.Failure);
      StatusCriticalOrder.Add(Log.Status.Type.Warning);
      StatusCriticalOrder.Add(Log.Status.Type.Success);

      // Adding a Status value without listing it here trips this assertion when the type is first
      // used.
      Trace.Assert(
        Log.Status.Types.Except(StatusCriticalOrder).ToList().Count == 0,
        "A StatusType was not defined in StatusCriticalOrder!");
    }
    

    public bool IsSuccess
    {
      get { return Status == Log.Status.Type.Success; }
    }

    public Log.Status.Type Status
    {
      get
      {
        Log log = null;

        // Stops before the last entry, Success, so it searches only Failure and then Warning. For
        // example, [Success, Warning] yields Warning, and an empty list falls through to Success.
        for (int i = 0; i < StatusCriticalOrder.Count - 1 && log == null; i++)
        {
          log = Find((macro) =>
          {
            return macro.StatusType == StatusCriticalOrder[i];
          });
        }

        if (log != null)
          return log.StatusType;

        return Log.Status.Type.Success;
      }
    }

    public Logs()
    {}
  }
}
