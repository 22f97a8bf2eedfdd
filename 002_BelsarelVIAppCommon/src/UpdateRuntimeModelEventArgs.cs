using System;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// Properties for update event data for runtime models
    /// </summary>
    public class UpdateRuntimeModelEventArgs : EventArgs
    {
        /// <summary>
        /// Name of model before update
        /// </summary>
        private readonly string _OldName;

        /// <summary>
        /// Name of model after update
        /// </summary>
        private readonly string _NewName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oldName">Name of model before update</param>
        /// <param name="newName">Name of model after update</param>
        public UpdateRuntimeModelEventArgs(string oldName, string newName)
        {
            // Both names are kept as given, including null, and cannot change afterwards.
            _OldName = oldName;
            _NewName = newName;
        }

        /// <summary>
        /// old name
        /// </summary>
        public string OldName => _OldName;

        /// <summary>
        /// new name
        /// </summary>
        public string NewName => _NewName;
    }
}
