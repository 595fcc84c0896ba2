/*
 * Plain record of one log entry: a timestamp, a code, a description and its text parameters.
 */
using System;

namespace DR60Configurator.Objects
{
    public class LogObject
    {
        public DateTime TimeStamp { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string[] Parameters { get; set; }
    }
}
