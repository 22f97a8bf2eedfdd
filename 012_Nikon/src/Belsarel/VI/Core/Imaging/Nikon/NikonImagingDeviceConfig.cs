/*
 * Holds the serializable settings for a Nikon device: the model type, serialized as "modelType", a
 * device id and a name, with the base class's default timeout. DeviceId carries no DataMember, so
 * it is not read from serialized data and stays at zero after deserialization.
 */
using System;

namespace Belsarel.VI.Core.Imaging.Nikon
{
    using Belsarel.VI.Core.Logging;
    using System.Runtime.Serialization;

    [DataContract]
    public class NikonImagingDeviceConfig : ImagingDeviceConfig
    {
        private String _name;
        public override String Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private ModelType _modelType;
        [DataMember(Name = "modelType")]
        public ModelType ModelType
        {
            get
            {
                return _modelType;
            }
            set
            {
                _modelType = value;
            }
        }

        public UInt64 DeviceId
        {
            get;set;
        }

        /// <summary>
        /// Leaves ModelType at its enum default and Name null.
        /// </summary>
        public NikonImagingDeviceConfig()
            : base(DefaultTimeout)
        {
        }
        /// <summary>
        /// Name is set from the model's enum text, the same text NikonImagingDevice uses as its own
        /// Name.
        /// </summary>
        public NikonImagingDeviceConfig(ModelType modelType)
            : base(DefaultTimeout)
        {
            ModelType = modelType;
            Name = modelType.ToString();
        }

        /// <summary>
        /// The data contract serializer skips constructors, so this hook sets DeviceId to zero
        /// before members are filled in.
        /// </summary>
        [OnDeserializing]
        private void DeserializeInit(StreamingContext ctx)
        {
            DeviceId = 0;
        }
    }
}
