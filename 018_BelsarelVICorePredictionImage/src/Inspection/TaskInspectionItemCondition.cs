using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.Output;



namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
	/// <summary>
	/// 작업 반환 판정 항목의 판정 조건을 나타냅니다.
	/// </summary>
	    [DataContract]
    public abstract class TaskInspectionItemCondition : ITaskInspectionItemCondition
    {
        /// <summary>
        /// 지정한 작업 출력 매개 변수를 참조하여 수행한 판정 조건 평가 결과를 나타내는 출력 매개 변수 인스턴스를 생성합니다.
        /// </summary>
        /// <param name="taskOutput">[in] 작업 객체에서 수행한 작업 결과를 나타내는 인스턴스만 지정 가능합니다. null이 아니어야 합니다.</param>
        /// <returns>수행한 판정 조건 평가 결과를 나타내는 출력 매개 변수 인스턴스를 반환합니다.</returns>
        public abstract ITaskInspectionItemConditionOutput Evaluate(ITaskOutput taskOutput);

        /// <summary>
        /// -1 marks a condition not yet appended; AppendCondition assigns a positive Id.
        /// </summary>
        [DataMember(Name = "id")]
        int _Id = -1;

        /// <summary>
        /// 판정 조건 식별자를 가져오거나 설정합니다. 양의 정수 값만 지정 가능합니다.
        /// </summary>
        public int Id { get => _Id; set => _Id = value; }

        /// <summary>
        /// Undefined lets this condition's result join the next ones, which are ANDed together when
        /// a later condition has a defined operator.
        /// </summary>
        [DataMember(Name = "logicalOperator")]
        Belsarel.VI.Core.Data.LogicalOperator _LogicalOperator = Belsarel.VI.Core.Data.LogicalOperator.Undefined;

        /// <summary>
        /// 판정 항목의 이전 판정 조건과의 논리 연산 수행 여부를 가져오거나 설정합니다.
        /// 열거형 멤버 하나를 반드시 지정해야 합니다.
        /// </summary>
        public Belsarel.VI.Core.Data.LogicalOperator LogicalOperator { get => _LogicalOperator; set => _LogicalOperator = value; }
    }
}
