using System;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// Properties for event data for updating all runtime models
    /// </summary>
    public class UpdateAllRuntimeModelEventArgs : EventArgs
    {
        /// <summary>
        /// Name of model before update
        /// </summary>
        private readonly string _Name;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name of model before update</param>
        public UpdateAllRuntimeModelEventArgs(string name)
        {
            // The name is kept as given, including null.
            _Name = name;
        }

        /// <summary>
        /// Model name
        /// </summary>
        public string Name => _Name;
    }
}
