namespace Belsarel.VI.Core.Prediction.Image;

/// <summary>
/// Script に渡すパラメータの型が実装するインターフェース。
/// 実装する型は、引数なしのコンストラクタと (TaskOutputList, ScriptParameterOutput, string) のコンストラクタを持つ。
/// </summary>
public interface IScriptParameter
{
}
