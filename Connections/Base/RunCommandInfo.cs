using System.Collections.Generic;

namespace Connections.Base
{
    /// <summary>
    /// Holds one command run's text, protocol, outcome and captured output, and turns them into a
    /// single log line.
    /// </summary>
    public class RunCommandInfo
    {
        public ProtocolType Protocol;
        /// <summary>
        /// Starts as RESULT_NOK, so a run whose Result is never set reports failure.
        /// </summary>
        public Result Result = Result.RESULT_NOK;
        public int? ReturnCode;
        public string Command;
        public string StdErr;
        public string StdOut;

        public RunCommandInfo(string command, ProtocolType protocol)
        {
            this.Command = command;
            this.Protocol = protocol;
        }

        public string LogMessage
        {
            get
            {
                List<string> messageParts = new List<string>();

                string msg = string.Format("Command '{0}' via '{1}'", this.Command, this.Protocol.ToString());
                messageParts.Add(msg);

                // Several names share each value, so ToString may print an alias such as Success
                // rather than RESULT_OK.
                msg = string.Format("Result: '{0}'", this.Result.ToString());
                messageParts.Add(msg);

                // StdOut is never logged; the return code appears only when set.
                if (this.ReturnCode.HasValue)
                {
                    msg = string.Format("Command return code: '{0}'", this.ReturnCode.ToString());
                    messageParts.Add(msg);
                }

                if (!string.IsNullOrEmpty(this.StdErr))
                {
                    msg = string.Format("Command stderr: '{0}'", this.StdErr);
                    messageParts.Add(msg);
                }

                // Parts are joined with ". ", so a return code of 2 adds ". Command return code:
                // '2'".
                return string.Join(". ", messageParts);
            }
        }
    }
}
