/*
 * Maps tasks and classes to display colours. GetTaskColor switches on the task type and returns
 * Transparent for null data or an unlisted type. GetClassColor first finds a class by name in the
 * caller's colour map. Failing that, it indexes a palette by the map's size. The palette is the
 * ten fixed colours followed by every System.Drawing named colour, minus Gray and minus any colour
 * whose ARGB matches a fixed one. It is rebuilt on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;


namespace Belsarel.VI.App.Common
{
    // Task 타입에 따른 색상 정의
    public static class TaskColor
    {

        #region Public fields

        /// <summary>
        /// GetTaskColor never returns None or UnknownColor; UnknownColor is what GetClassColor
        /// gives for null or unknown classes.
        /// </summary>
        public static readonly Color None = Color.Black;
        public static readonly Color InputImage = Color.WhiteSmoke;

        public static readonly Color Classification = Color.Green;
        public static readonly Color Segmentation = Color.Red;
        public static readonly Color Detection = Color.Blue;
        public static readonly Color AnomalyDetection = Color.Orange;
        public static readonly Color ImageProcessing = Color.Aqua;
        /// <summary>
        /// Several task types share Aqua, and FixedScript shares Yellow with Script, so colour
        /// alone does not tell these tasks apart.
        /// </summary>
        public static readonly Color ScoreMapProcessing = Color.Aqua;
        public static readonly Color ShapeExtraction = Color.Aqua;
        public static readonly Color Alignment = Color.Aqua;
        public static readonly Color Script = Color.Yellow;

        public static readonly Color LuminanceClassification = Color.Aqua;
        public static readonly Color TextDetection = Color.Indigo;
        public static readonly Color FixedScript = Color.Yellow;
        public static readonly Color ImageTransformation = Color.Aqua;
        public static readonly Color BarcodeReader = Color.Aqua;
        public static readonly Color ROIComparison = Color.Fuchsia;

        public static readonly Color UnknownColor = Color.Gray;

        #endregion

        #region Public methods

        public static Color GetTaskColor(TaskData taskData)
        {
            if (taskData != null)
            {
                switch (taskData.TaskType)
                {
                    case TaskType.InputImage:
                        return InputImage;

                    case TaskType.Classification:
                        return Classification;

                    case TaskType.Segmentation:
                        return Segmentation;

                    case TaskType.Detection:
                        return Detection;

                    case TaskType.AnomalyDetection:
                        return AnomalyDetection;

                    case TaskType.ImageProcessing:
                        return ImageProcessing;

                    case TaskType.ScoreMapProcessing:
                        return ScoreMapProcessing;

                    case TaskType.ShapeExtraction:
                        return ShapeExtraction;

                    case TaskType.Alignment:
                        return Alignment;

                    case TaskType.Script:
                        return Script;

                    case TaskType.LuminanceClassification:
                        return LuminanceClassification;

                    case TaskType.TextDetection:
                        return TextDetection;

                    case TaskType.FixedScript:
                        return FixedScript;

                    case TaskType.ImageTransformation:
                        return ImageTransformation;

                    case TaskType.BarcodeReader:
                        return BarcodeReader;

                    case TaskType.ROIComparison:
                        return ROIComparison;
                }
            }

            // Null task data, or a type with no case above, falls through to Transparent rather
            // than to None's Black.
            return Color.Transparent;
        }

        public static Color GetClassColor(ClassData classData, IReadOnlyDictionary<ClassData, Color> classColors)
        {
            if (classData == null)
            {
                return UnknownColor;
            }

            // Unknown classes get gray even if the map has an entry for them.
            if (classData.IsUnknownClass)
            {
                return UnknownColor;
            }

            if (classColors != null && classColors.Count > 0)
            {
                // Matching is by ClassName, not by key identity, so another ClassData instance
                // with the same name finds the colour; the first match in enumeration order wins.
                foreach (KeyValuePair<ClassData, Color> entry in classColors)
                {
                    if (entry.Key.ClassName == classData.ClassName)
                    {
                        return entry.Value;
                    }
                }
            }

            // An unmapped class takes the palette slot numbered by the map's count. For example,
            // with 3 entries it gets index 3, which is Orange. A null or empty map gives index 0,
            // which is Red.
            return GetClassColorByIndex(classColors != null ? classColors.Count : 0);
        }

        public static Color GetClassColorByIndex(int index)
        {
            List<Color> classColors = new List<Color>();
            classColors.AddRange(classColorList);

            // Reflects over Color's public static properties of type Color and converts each name
            // back to a Color with ColorConverter.
            List<Color> extendClassColors = typeof(Color).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .Where(p => p.PropertyType.Equals(typeof(Color))).Select(p => p.Name).
                Select(p => (Color)new ColorConverter().ConvertFromString(p)).ToList();

            // Gray itself is dropped. Any colour with the same ARGB as a fixed entry is then
            // removed, so aliases such as Cyan (equal to Aqua) do not repeat.
            extendClassColors.Remove(UnknownColor);
            extendClassColors = extendClassColors.Where(a => !classColorList.Any(b => b.ToArgb() == a.ToArgb())).ToList();
            classColors.AddRange(extendClassColors);

            // The modulo wraps the index: with N palette colours, index N returns Red again. The
            // index must be non-negative.
            return classColors[index % classColors.Count];
        }

        #endregion

        #region Private fields

        /// <summary>
        /// The first ten palette entries in fixed order, from index 0 (Red) to index 9 (Brown).
        /// </summary>
        private static readonly IReadOnlyList<Color> classColorList = new List<Color>() { Color.Red, Color.Green, Color.Blue, Color.Orange, Color.Aqua, Color.Yellow, Color.BlueViolet, Color.PaleVioletRed, Color.Black, Color.Brown };

        #endregion
    }
}
