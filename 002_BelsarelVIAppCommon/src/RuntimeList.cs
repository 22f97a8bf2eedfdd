/*
 * Holds the runtime names offered for selection and signals changes to them. Updated fires on
 * every assignment of the list. Changed, with an old and new name, and ChangedAll, with one name,
 * fire only when OnChanged or OnChangedAll is called.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Metadata;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// プロジェクトの推論実行系のリストを管理
    /// プロジェクトロード後に差し替えした場合は再度イベントを呼ぶ
    /// </summary>
    public class RuntimeList
    {
        public event EventHandler Updated;
        public event EventHandler Changed;
        public event EventHandler ChangedAll;

        private IReadOnlyList<string> _RuntimeNames;

        public IReadOnlyList<string> SelectableRuntimeNames
        {
            get => _RuntimeNames;
            set
            {
                _RuntimeNames = value;
                Updated?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Both names default to null, so a call without arguments signals a change with no names
        /// attached.
        /// </summary>
        public void OnChanged(string oldName = null, string newName = null)
        {
            Changed?.Invoke(this, new UpdateRuntimeModelEventArgs(oldName, newName));
        }

        public void OnChangedAll(string name)
        {
            ChangedAll?.Invoke(this, new UpdateAllRuntimeModelEventArgs(name));
        }
    }
}
