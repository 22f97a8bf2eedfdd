/*
 * Holds the device settings. It keeps the name in its own field, limits file selection to .tmf
 * feature settings files, and reports ConfigApplicationPath as the default settings application.
 */
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Imaging.ToshibaTeli
{
    [DataContract]
    public class ToshibaTeliImagingDeviceConfig : FileBaseImagingDeviceConfig
    {
        private string _name;

        public override string Name
        {
            get { return _name; }
            set { _name = value; }
        }


        /// <summary>
        /// Shared by all instances; it starts empty and can be set only inside this assembly.
        /// </summary>
        internal static string ConfigApplicationPath { get; set; } = "";


        public override string SupportedFileTypeFilter => "Toshiba Teli Imaging Device Feature Settings File (*.tmf)|*.tmf";

        public override string DefaultSettingConfigApplication => ConfigApplicationPath;
    }
}
