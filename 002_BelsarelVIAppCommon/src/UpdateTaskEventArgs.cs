using System;
namespace Belsarel.VI.App.Common
{
  /// <summary>
  /// ヌ。ｽ・ｽ・ｽ・ｽ・ｽ・ｽﾛデ・ｽ・ｽ・ｽ・ｽﾉ包厄ｿｽ・ｽ・ｽ
  /// </summary>
  public class UpdateTaskEventArgs : EventArgs
  {
    //========================================
    // Member variables.
    //========================================
    /// <summary>
    /// ・ｽ・ｽﾔフ・ｽ・ｽ・ｽO (・ｽX・ｽV・ｽ・ｽ・ｽﾊ： UpdateTaskEventArgs.UpdateTypes.Rename)
    /// </summary>
    public bool AffectResult { get; private set; }

    /// <summary>
    /// ・ｽX・ｽV・ｽ・ｽ・ｽﾊ
    /// </summary>
    public UpdateTypes UpdateType { get; private set; }

    /// <summary>
    /// Never null; the constructor rejects null.
    /// </summary>
    public TaskData TaskData { get; private set; }

    //========================================
    // Public methods.
    //========================================

    /// <summary>
    /// ・ｽX・ｽV・ｽ・ｽ・ｽﾊ
    /// </summary>
    public enum UpdateTypes
    {
      /// <summary>
      /// ・ｽ・ｽ・ｽﾚス。ｽ・・ｽﾇ会ｿｽ・ｽ・ｽ
      /// </summary>
      Append,

      /// <summary>
      /// ・ｽ・ｽ・ｽﾚス。ｽ・ｽ・ｽn・ｽ・ｽ
      /// </summary>
      Remove,

      /// <summary>
      /// ・ｽ・ｽ・ｽﾚス。ｽ・ｽ・ｽﾌ厄ｿｽ
      /// </summary>
      Rename,

      /// <summary>
      /// ・ｽ・ｽ・ｽﾚス。ｽ・ｽ・ｽﾌ託ｿｽ
      /// </summary>
      AppendClass,

      /// <summary>
      /// Members take implicit values in declaration order, so inserting one above shifts every
      /// later value.
      /// </summary>
      RemoveClass,

      RenameClass,

      /// <summary>
      /// ・ｽw・ｽK・ｽ・・ｽ
      /// </summary>
      TrainingStatus,

      ProcessingParameters,

      AnnotationColor,

      /// <summary>
      /// ・ｽﾛデ拿ｿｽ・｣・ｽ・ｽ㘩ｿｽ･・ｽ・ｽ・ｽ
      /// </summary>
      ClassColors,

      /// <summary>
      /// ・ｽf・ｽB・ｽX・ｽp・ｽ・ｽ・ｽA
      /// </summary>
      Disable,

      /// <summary>
      /// ・ｽC・ｽl・ｽ[・ｽu・ｽ・ｽ
      /// </summary>
      Enable,

      /// <summary>
      /// ・ｽﾆ会ｿｽ
      /// </summary>
      Clone,

      CropProcessor,

      Comment,

      /// <summary>
      /// ・ｽﾙ奄ｿｽﾙ奄ｿｽ・ｽf・ｽ・ｽ・ｽﾌ厄ｿｽﾊ
      /// </summary>
      AnomalyDetectionModelType
    }

    /// <summary>
    /// affectResult is false unless the caller passes true.
    /// </summary>
    public UpdateTaskEventArgs(UpdateTypes updateType, TaskData taskData, bool affectResult = false)
    {
      UpdateType = updateType;
      // Rejecting null here means handlers can use TaskData without a null check.
      TaskData = taskData ?? throw new ArgumentNullException(nameof(taskData));
      AffectResult = affectResult;
    }
  }
}
