/*
 * Evaluates an ordered list of inspection items against one task output and combines their
 * results. The static Initialize must run before inspectors are built, because the constructor and
 * the DefaultResult getter copy the shared _DefaultValue. Evaluate passes DefaultResult to each
 * item, keeps every non-null item output, and joins the distinct non-empty results into
 * TotalResult. AppendItem assigns the smallest free Id. RemoveItem, UpItem and DownItem edit the
 * list in place. After deserialization, an explicit IsEnabled of false is turned into per-item
 * disabling.
 */
using Belsarel.VI.Core.Prediction.Image.Output;
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
    /// <summary>
    /// タスク検査
    /// </summary>
    [DataContract]
    [KnownType(typeof(TaskInspectionItem))]
    [KnownType(typeof(AlignmentTaskInspectionItem))]
    public class TaskInspector : ITaskInspector
    {
        #region Properties / Indexers

        /// <summary>
        /// 有効
        /// </summary>
        [DataMember(Name = "isEnabled")]
        public bool? IsEnabled { get; set; }

        /// <summary>
        /// The field initializer reads the static default when an instance is created. The getter
        /// below covers a null value, such as one left by serialized data or set explicitly.
        /// </summary>
        [DataMember(Name = "defaultResult")]
        private string? _DefaultResult = _DefaultValue;

        /// <summary>
        /// Default 物
        /// </summary>
        public string DefaultResult
        {
            get
            {
                // If Initialize has not been called yet, _DefaultValue is null too, so the getter
                // still returns null.
                if (_DefaultResult == null)
                {
                    _DefaultResult = _DefaultValue;
                }
                return _DefaultResult;
            }
            set
            {
                _DefaultResult = value;
            }
        }

        /// <summary>
        /// This is the one list behind Items. The public view is read-only, so changes go through
        /// the item methods.
        /// </summary>
        [DataMember(Name = "items")]
        private List<ITaskInspectionItem> InnerItems = new List<ITaskInspectionItem>();
        /// <summary>
        /// 検査アイテム
        /// </summary>
        public IReadOnlyList<ITaskInspectionItem> Items => InnerItems;

        /// <summary>
        /// True when at least one item is enabled.
        /// </summary>
        private bool NotEmpty
            => InnerItems.Where(item => item.IsEnabled).Any();
        #endregion

        #region Fields

        /// <summary>
        /// Static and shared by every inspector. Initialize changes what new instances and null
        /// defaults pick up, not values already stored.
        /// </summary>
        private static string? _DefaultValue;

        #endregion

        #region Constructors

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="defaultResult"></param>
        /// <param name="defaultMatchedResult"></param>
        public static void Initialize(string defaultResult, string defaultMatchedResult)
        {
            // This also sets the matched-result default on TaskInspectionItem, so both defaults
            // come from one call.
            _DefaultValue = defaultResult;
            TaskInspectionItem.Initialize(defaultMatchedResult);
        }

        /// <summary>
        /// Task inspector
        /// </summary>
        public TaskInspector()
        {
            DefaultResult = _DefaultValue;
        }
        #endregion

        #region Methods

        /// <summary>
        /// 評価
        /// </summary>
        /// <param name="taskOutput"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public ITaskInspectionOutput? Evaluate(ITaskOutput taskOutput, string? filePath = null)
        {
            if (taskOutput == null)
            {
                throw new ArgumentNullException(nameof(taskOutput));
            }
            // With no enabled item, the caller gets null rather than an empty output.
            if (!NotEmpty)
            {
                return null;
            }
            var outputObject = new TaskInspectionOutput()
            {
                TaskInspector = this
            };

            var itemOutputs = new List<ITaskInspectionItemOutput>();

            var results = new List<string>();
            outputObject.TotalResult = "";

            foreach (var item in Items)
            {
                // Every item in the list is evaluated here. Enabled state is not checked in this
                // loop.
                var itemOutput = item.Evaluate(taskOutput, DefaultResult);
                if (itemOutput != null)
                {
                    // Outputs with an empty result are still listed in ItemOutputs but add nothing
                    // to TotalResult.
                    if (String.IsNullOrEmpty(itemOutput.Result))
                    {
                        itemOutputs.Add(itemOutput);
                    }
                    else
                    {
                        results.Add(itemOutput.Result);
                        itemOutputs.Add(itemOutput);
                    }
                }
            }
            outputObject.ItemOutputs = itemOutputs;
            // Distinct keeps the order of first appearance. Results "NG", "OK", "NG" join as "NG",
            // the resource separator, then "OK".
            outputObject.TotalResult = String.Join(GeneralResources.TaskInspectorDefaultValue, results.Distinct());

            return outputObject;
        }

        /// <summary>
        /// 項目追加
        /// </summary>
        /// <param name="item"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        public void AppendItem(ITaskInspectionItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            // The lambda's item is each existing element, not the argument. Example: with Ids 1, 2
            // and 4 in use, the new item gets 3.
            for (var id = 1; id < int.MaxValue; id++)
            {
                if (!InnerItems.Any(item => item.Id == id))
                {
                    item.Id = id;
                    InnerItems.Add(item);
                    return;
                }
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// 項目削除
        /// </summary>
        /// <param name="item"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public void RemoveItem(ITaskInspectionItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            // Removal uses the item's equality. An item not in the list is ignored.
            if (InnerItems.Contains(item))
            {
                InnerItems.Remove(item);
            }
        }

        /// <summary>
        /// 項目前移動
        /// </summary>
        /// <param name="item"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public void UpItem(ITaskInspectionItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            var index = InnerItems.IndexOf(item);
            // An item that is missing (-1) or already first stays where it is.
            if (index <= 0)
            {
                return;
            }
            InnerItems.Remove(item);
            // Example: at index 2, the item is removed and reinserted at 1, swapping places with
            // its predecessor.
            InnerItems.Insert(index - 1, item);
        }

        /// <summary>
        /// 項目後移動
        /// </summary>
        /// <param name="item"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public void DownItem(ITaskInspectionItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            var index = InnerItems.IndexOf(item);
            // An item that is missing or already last is left where it is.
            if (index < 0 || index >= InnerItems.Count - 1)
            {
                return;
            }
            // Removal shifts the later elements down, so inserting at index + 1 puts the item
            // after its old successor. Example: moving A in [A,B,C] gives [B,A,C].
            InnerItems.Remove(item);
            InnerItems.Insert(index + 1, item);
        }

        /// <summary>
        /// Runs after deserialization. A stored false is normalized to true with every item
        /// disabled instead, while null and true are left unchanged.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            if (IsEnabled == false)
            {
                IsEnabled = true;
                foreach (var item in Items)
                {
                    item.IsEnabled = false;
                }
            }
        }
        #endregion
    }
}
