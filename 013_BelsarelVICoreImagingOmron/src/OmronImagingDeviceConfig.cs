namespace Belsarel.VI.Core.Imaging.Omron
{
    /// <summary>
    /// Only members marked DataMember are serialized; Name (through the base) is, DeviceId is not.
    /// </summary>
    [DataContract]
    public class OmronImagingDeviceConfig : ImagingDeviceConfig
    {
        private string _name;
        private ModelType _modelType;
        private ulong _deviceId;

        public override string Name { get => _name; set => _name = value; }

        [DataMember(Name = "modelType")]
        public ModelType ModelType { get => _modelType; set => _modelType = value; }
        public ulong DeviceId { get => _deviceId; set => _deviceId = value; }

        public OmronImagingDeviceConfig() { }

        /// <summary>
        /// The name is the camera's display name, by which the device opens it.
        /// </summary>
        public OmronImagingDeviceConfig(ModelType modelType, string name)
        {
            ModelType = modelType;
            Name = name;
        }
    }
}
