/*
 * Maps each supported camera model to the file name of its native module, placed under the
 * relative directory "Nikon". The indexer joins that directory with the dictionary entry for the
 * model. A model with no entry throws KeyNotFoundException. Some models share one file: for
 * example, Z62 and Z72 both resolve to "Nikon\DeviceSourceNikonZ62_72.dll" on Windows.
 */
using System;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Imaging.Nikon
{
    public class ModuleFileNames
    {
        private String _baseDir;

        public ModuleFileNames()
        {
            _baseDir = "Nikon";
        }

        public String this[ModelType modelType]
        {
            get
            {
                return System.IO.Path.Combine(_baseDir, _modelTypeToModuleFileNameDictionary[modelType]);
            }
        }

        /// <summary>
        /// Static and built once, so every ModuleFileNames instance reads the same table; the file
        /// name is the key that NikonImagingDevice uses to share module handles.
        /// </summary>
        private static Dictionary<ModelType, String> _modelTypeToModuleFileNameDictionary =
            new Dictionary<ModelType, string>()
            {
                { ModelType.Z6, "DeviceSourceNikonZ6.dll" },
                { ModelType.Z7, "DeviceSourceNikonZ7.dll" },
                { ModelType.Z62, "DeviceSourceNikonZ62_72.dll" },
                { ModelType.Z72, "DeviceSourceNikonZ62_72.dll" },
                { ModelType.D810, "DeviceSourceNikonD810.dll" },
                { ModelType.D800, "DeviceSourceNikonD800_D800E.dll" },
                { ModelType.D850, "DeviceSourceNikonD850.dll" },
                { ModelType.D5600, "DeviceSourceNikonD5600.dll" },
                { ModelType.D500, "DeviceSourceNikonD500.dll" },
                { ModelType.D6, "DeviceSourceNikonD6.dll" }
            };


    }
}
