/*
 * Holds one alignment step: the method chosen and the processing object that carries it out,
 * together with the step's number from the base class. On release the processing object is
 * disposed.
 */
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment
{
    /// <summary>
    /// The KnownType entries let the data contract serializer write and read the interface-typed
    /// AlignmentProcessing as any of the four listed concrete classes.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(AKAZEAlignmentProcessing))]
    [KnownType(typeof(ORBAlignmentProcessing))]
    [KnownType(typeof(SIFTAlignmentProcessing))]
    [KnownType(typeof(LineFittingAlignmentProcessing))]
    public class AlignmentData : RuleBaseData
    {
        #region Members

        private AlignmentMethod _AlignmentMethod;
        private IAlignmentProcessing _AlignmentProcessing;

        #endregion

        #region Properties

        [DataMember(Name = "alignmentMethod")]
        public AlignmentMethod AlignmentMethod
        {
            get { return _AlignmentMethod; }
            set { _AlignmentMethod = value; }
        }

        [DataMember(Name = "alignmentProcessing")]
        public IAlignmentProcessing AlignmentProcessing
        {
            get { return _AlignmentProcessing; }
            set { _AlignmentProcessing = value; }
        }

        #endregion

        #region Constructors

        public AlignmentData(AlignmentMethod alignmentMethod, IAlignmentProcessing alignmentProcessing, int number) : base(RuleBaseType.Alignment, number)
        {
            _AlignmentMethod = alignmentMethod;
            _AlignmentProcessing = alignmentProcessing;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The reference is cleared after disposal so that a second release does nothing.
        /// </summary>
        protected override void Release()
        {
            _AlignmentProcessing?.Dispose();
            _AlignmentProcessing = null;
        }

        #endregion
    }
}
