/*
 * Base for per-class results; ClassName has a setter, so it can change after the object is built.
 */
namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IClassOutput
{
    string ClassName { get; set; }
}
