/*
 * Describes, for one named runtime, which device and batch size each task runs with, as a data
 * contract. CreateDefaultConfig builds a starting configuration from a task set's hierarchy.
 * Device names are picked from GPUDeviceInformation.AvailableDevices by substring match on the CPU
 * or GPU name of DeviceType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    [DataContract]
    public class RuntimeDeviceConfig
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "isParallelPredictTasks")]
        public bool IsParallelPredictTasks { get; set; }

        [DataMember(Name = "taskConfigs")]
        public IList<RuntimeDeviceTaskConfig> TaskConfigs { get; private set; } = new List<RuntimeDeviceTaskConfig>();

        /// <summary>
        /// Input and output image tasks get no entry. Every other task gets one, in the order the
        /// hierarchy dictionary and each level enumerate. All entries start with batch size 1.
        /// </summary>
        public static RuntimeDeviceConfig CreateDefaultConfig(TaskDataSet taskDataSet ,string name, bool isParallelPredictTasks)
        {
            if(taskDataSet == null)
            {
                throw new ArgumentNullException(nameof(taskDataSet));
            }

            var hierarchyDictionary = taskDataSet.GetHierarchyTaskDictionary();

            RuntimeDeviceConfig runtimeDeviceConfig = new RuntimeDeviceConfig()
            {
                Name = name,
                IsParallelPredictTasks = isParallelPredictTasks
            };

            foreach (var i in hierarchyDictionary.Keys)
            {
                string gpuDeviceName = "";

                foreach (var t in hierarchyDictionary[i])
                {
                    if (t.TaskType != TaskType.InputImage && t.TaskType != TaskType.OutputImage)
                    {
                        // First throws when no available device contains the CPU name, so at least
                        // one CPU entry must be listed.
                        string deviceName = GPUDeviceInformation.AvailableDevices.First(a => a.Contains(DeviceType.CPU.ToString()));

                        // A machine-learning task gets the first GPU entry when any GPU is listed;
                        // otherwise it keeps the CPU device.
                        if (t.TaskType.GetCategory() == TaskCategory.MachineLearning)
                        {
                            if (GPUDeviceInformation.AvailableDevices.Any(a => a.Contains(DeviceType.GPU.ToString())))
                            {
                                if (string.IsNullOrEmpty(gpuDeviceName))
                                {
                                    deviceName = GPUDeviceInformation.AvailableDevices.First(a => a.Contains(DeviceType.GPU.ToString()));
                                }
                                else
                                {
                                    int gpuDeviceIndex = int.Parse(deviceName.Split(':')[1], System.Globalization.CultureInfo.CurrentCulture);
                                    deviceName = GPUDeviceInformation.AvailableDevices.FirstOrDefault(a => a.Contains($"{DeviceType.GPU.ToString()}:{(gpuDeviceIndex + 1)}"));

                                    if (string.IsNullOrEmpty(deviceName))
                                    {
                                        deviceName = GPUDeviceInformation.AvailableDevices.FirstOrDefault(a => a.Contains(DeviceType.GPU.ToString()));
                                    }
                                }
                            }
                        }

                        // The initializer overwrites the device name that the
                        // RuntimeDeviceTaskConfig constructor picks on its own.
                        RuntimeDeviceTaskConfig taskConfig = new RuntimeDeviceTaskConfig()
                        {
                            TaskName = t.Name,
                            DeviceName = deviceName,
                            BatchSize = 1,
                        };

                        runtimeDeviceConfig.TaskConfigs.Add(taskConfig);
                    }
                }
            }

            return runtimeDeviceConfig;
        }

        /// <summary>
        /// Replaces whatever IList the deserializer produced with a new List, so later Add calls
        /// work even on a fixed-size result.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext _)
        {
            TaskConfigs = TaskConfigs.ToList();
        }
    }

    [DataContract]
    public class RuntimeDeviceTaskConfig
    {
        [DataMember(Name = "taskName")]
        public string TaskName { get; set; }

        [DataMember(Name = "deviceName")]
        public string DeviceName { get; set; }

        [DataMember(Name = "batchSize")]
        public uint BatchSize { get; set; } = 1;

        /// <summary>
        /// Defaults to the first listed GPU, or the first CPU when there is none; First throws if
        /// neither exists.
        /// </summary>
        public RuntimeDeviceTaskConfig()
        {
            if (GPUDeviceInformation.AvailableDevices.Any(a => a.Contains(DeviceType.GPU.ToString())))
            {
                DeviceName = GPUDeviceInformation.AvailableDevices.First(a => a.Contains(DeviceType.GPU.ToString()));
            }
            else
            {
                DeviceName = GPUDeviceInformation.AvailableDevices.First(a => a.Contains(DeviceType.CPU.ToString()));
            }

        }
    }
}
