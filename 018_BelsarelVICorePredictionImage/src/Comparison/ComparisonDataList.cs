/*
 * Abstract base for an ordered list of comparison entries whose Number values are meant to run 0,
 * 1, 2, ... in step with their positions. Add numbers each new entry, re-sorts by Number and logs
 * an error when the run is broken, while derived classes supply Process and CreateInputData. The
 * list owns its entries: replacing the list or disposing it disposes each non-null entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI;


namespace Belsarel.VI.Core.Prediction.Image.Comparison;

[DataContract]
[Serializable]
[KnownType(typeof(ComparisonData))]
[KnownType(typeof(ROIComparisonData))]
public abstract class ComparisonDataList : IComparisonDataList, IDisposable
{
    private List<IComparisonData> _ComparisonDatas;
    [DataMember(Name = "comparisonDatas")]
    public List<IComparisonData> ComparisonDatas
    {
        get => _ComparisonDatas;
        // Serves deserialization: the current entries are disposed before the incoming list is
        // taken, and ClearComparisonDatas tolerates a field that is still null.
        private set
        {
            ClearComparisonDatas();

            _ComparisonDatas = value;
        }
    }

    [IgnoreDataMember]
    public int Count => _ComparisonDatas.Count;


    [IgnoreDataMember]
    public int CurrentIndex { get; set; }

    protected ComparisonDataList()
    {
        _ComparisonDatas = new List<IComparisonData>();
    }

    public void Add(IComparisonData addComparisonData)
    {
        if (addComparisonData == null) throw new ArgumentNullException(nameof(addComparisonData));

        // The entry is numbered with the count before it is added, so with entries 0 and 1 present
        // it gets 2 and stays last after sorting.
        addComparisonData.Number = Count;

        ComparisonDatas.Add(addComparisonData);

        Sort();

        if (CheckNumber() == false)
        {
            LogManager.Logger.Error($"{nameof(ComparisonData)}のNumberが-1以上の連番でない状態が存在します", null, false);
        }
    }

    public void Sort()
    {
        _ComparisonDatas.Sort((a,b) => a.Number - b.Number);
    }

    /// <summary>
    /// ComparisonDataListの各ComparisonDataのNumberプロパティが連番になっているかを確認する。
    /// </summary>
    public bool CheckNumber()
    {
        var i = 0;

        // i advances once per checked entry and All stops at the first mismatch, so numbers 0, 1,
        // 3 fail at the third entry; an empty list passes.
        return _ComparisonDatas.All((x) => x.Number == i++);
    }

    #region IDisposable implement

    public abstract IComparisonOutputData Process(IComparisonInputData comparisonInputData, int startNumber = int.MinValue, int endNumber = int.MaxValue);

    public abstract IComparisonInputData CreateInputData(ComparisonImageBoundingBoxList comparisonImageBoundingBoxList);

    private void ClearComparisonDatas()
    {
        if (_ComparisonDatas?.Any() == true)
        {
            foreach (var comparsionData in _ComparisonDatas)
            {
                comparsionData?.Dispose();
            }
        }

        _ComparisonDatas = null;
    }

    private bool _DisposedValue;

    protected virtual void Dispose(bool disposing)
    {
        if (_DisposedValue) return;

        if (disposing)
        {
            ClearComparisonDatas();
        }

        _DisposedValue = true;
    }


    public void Dispose()
    {
        Dispose(true);

        GC.SuppressFinalize(this);
    }

    #endregion
}
