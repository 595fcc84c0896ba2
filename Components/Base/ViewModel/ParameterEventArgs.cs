using System;

namespace Components.Base.ViewModel
{
    /// <summary>
    /// Event arguments carrying an array of parameters
    /// </summary>
    public class ParameterEventArgs : EventArgs
    {
        private readonly object[] parameters;

        public ParameterEventArgs(params object[] parameters)
        {
            this.parameters = parameters;
        }

        public object[] Parameters
        {
            get { return parameters; }
        }
    }
}
