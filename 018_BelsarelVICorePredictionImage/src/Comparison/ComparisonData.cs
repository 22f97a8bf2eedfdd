/*
 * Carries one comparison entry, a ComparisonType plus an ordinal Number, which
 * DataContractSerializer writes under the names comparisonType and number. ComparisonDataList
 * assigns the Number and disposes the entries it holds.
 */
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Comparison;

[DataContract]
[Serializable]
public class ComparisonData : IComparisonData, IDisposable
{
    [DataMember(Name = "comparisonType")]
    public ComparisonType ComparisonType { get; set; }

    [DataMember(Name = "number")]
    public int Number { get; set; }

    public ComparisonData(ComparisonType comparisonType)
    {
        ComparisonType = comparisonType;

        // -1 marks an entry that is not yet placed in a list; ComparisonDataList.Add overwrites it
        // with that list's count.
        Number = -1;
    }

    public ComparisonData(ComparisonType comparisonType, int number)
    {
        ComparisonType = comparisonType;

        Number = number;
    }

    #region IDisposable implement

    private bool _DisposedValue;

    protected virtual void Release()
    {

    }

    protected virtual void Dispose(bool disposing)
    {
        if (_DisposedValue) return;

        if (disposing)
        {
            Release();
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
