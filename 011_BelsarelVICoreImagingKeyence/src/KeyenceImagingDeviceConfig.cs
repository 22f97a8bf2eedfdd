/*
 * Holds the serialisable settings for the camera device: the model type and the sequence and
 * multi-capture flags are stored under camelCase data-member names, while DeviceId is reset to 0
 * when an instance is deserialised. It also supplies the file dialog filter and the default
 * setting file for the file-based base configuration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Imaging.Keyence
{
    [DataContract]
    public class KeyenceImagingDeviceConfig : FileBaseImagingDeviceConfig
    {
        private const string XmlDeviceSettingRootPath = @"C:\Program Files\KEYENCE";
        private string _name;
        private ModelType _modelType;
        private ulong _deviceId;
        private bool _parameterSetSequenceEnable;
        private bool _multiCaptureEnable;
        /// <summary>
        /// SupportedFileTypeFilter turns each entry into a "name (*.ext)|*.ext" pair, placed after
        /// an all-files entry.
        /// </summary>
        private static List<string> SupportedFileTypeFilters = new List<string>() { "xml", "ccl" };

        public override string Name { get => _name; set => _name = value; }

        [DataMember(Name = "modelType")]
        public ModelType ModelType { get => _modelType; set => _modelType = value; }
        public ulong DeviceId { get => _deviceId; set => _deviceId = value; }
        [DataMember(Name = "parameterSetSequenceEnable")]
        public bool ParameterSetSequenceEnable { get => _parameterSetSequenceEnable; set => _parameterSetSequenceEnable = value; }
        [DataMember(Name = "multiCaptureEnable")]
        public bool MultiCaptureEnable { get => _multiCaptureEnable; set => _multiCaptureEnable = value; }

        public override string SupportedFileTypeFilter
        {
            get
            {
                var filenameFilter = "";
                foreach (var type in SupportedFileTypeFilters)
                {
                    if (!string.IsNullOrEmpty(filenameFilter))
                        filenameFilter += "|";
                    filenameFilter += type + " (*." + type + ")|*." + type;
                }
                // With the two types this gives "설정 파일(*.*)|*.*|xml (*.xml)|*.xml|ccl (*.ccl)|*.ccl".
                return @"설정 파일(*.*)|*.*|" + filenameFilter;
            }
        }

        /// <summary>
        /// Searches the fixed root folder through GetAllFiles and returns the first file whose name
        /// contains USER_SET1, or null if none matches.
        /// </summary>
        public override string DefaultSettingConfigApplication
        {
            get
            {
                IEnumerable<string> files = GetAllFiles(XmlDeviceSettingRootPath);
                files = files.Where(a => Path.GetFileName(a).Contains("USER_SET1"));
                return files.Any() ? files.First() : null;
            }
        }

        /// <summary>
        /// DeviceId carries no DataMember, and the data contract serializer does not run
        /// constructors, so this sets the value DeviceId keeps after deserialisation.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializingContext(StreamingContext context)
        {
            DeviceId = 0;
        }


        public KeyenceImagingDeviceConfig() { }

        public KeyenceImagingDeviceConfig(ModelType modelType)
        {
            ModelType = modelType;
        }
    }
}
