/*
 * Base of per-class output options, naming the class they apply to.
 */
namespace Belsarel.VI.Core.Prediction.Image.Options;

public interface IClassOutputProcessOption
{
    string ClassName { get; }
}
