/*
 * Holds one class's name and display color, serialized by data contract as "name" and an
 * HTML-style color string "classColor". ClassColor is excluded from serialization, and its value
 * round-trips through ConvertColorFromString. That setter is the only place that sets
 * IsFoundColor, so the flag shows whether a color arrived as a string. Before deserialization the
 * color is reset to red, so a record without "classColor" comes back red with IsFoundColor false.
 * IsUnknownClass is not serialized and can only be switched on.
 */
using System.Drawing;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// クラスのデータを表すクラスです。
    /// </summary>
    [Serializable, DataContract]
    public class ClassData
    {
        #region フィールド

        /// <summary>
        /// <see cref="IsFoundColor"/>を保持するフィールドです。
        /// </summary>
        private bool _IsFoundColor = false;

        /// <summary>
        /// <see cref="ClassColor"/>を保持するフィールドです。
        /// </summary>
        private Color _ClassColor = Color.Red;

        #endregion

        #region プロパティ

        /// <summary>
        /// 既定のクラス名を取得します。
        /// </summary>
        public static readonly string DefaultClassName = "";

        /// <summary>
        /// 未知のクラスであるか否かを取得します。
        /// </summary>
        public bool IsUnknownClass { get; private set; }

        /// <summary>
        /// クラス名を取得します。
        /// </summary>
        [DataMember(Name = "name")]
        public string ClassName { get; private set; }

        /// <summary>
        /// クラス色の設定が見つかったか否かを取得します。
        /// </summary>
        public bool IsFoundColor
        {
            get
            {
                return _IsFoundColor;
            }
        }

        /// <summary>
        /// クラス色を取得、または設定します。
        /// </summary>
        [IgnoreDataMember]
        public Color ClassColor
        {
            get
            {
                return _ClassColor;
            }
            private set
            {
                _ClassColor = value;
            }
        }

        /// <summary>
        /// クラス色をデータ形式から変換するための文字列を取得、または設定します。
        /// </summary>
        [DataMember(Name = "classColor")]
        public string ConvertColorFromString
        {
            get
            {
                // ColorTranslator.ToHtml writes named colors by name, for example Color.Red as
                // "Red", and other colors as "#RRGGBB", which drops the alpha channel.
                return ColorTranslator.ToHtml(_ClassColor);
            }
            set
            {
                // The flag is set for any string that FromHtml accepts without throwing.
                _ClassColor = ColorTranslator.FromHtml(value);
                _IsFoundColor = true;
            }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// クラスデータクラスを初期化します。
        /// </summary>
        /// <param name="className">クラス名。</param>
        /// <exception cref="ArgumentNullException"><paramref name="className"/>がnullです。</exception>
        public ClassData(string className)
        {
            // This constructor starts with Transparent. That differs from the red field default
            // and from the red applied before deserialization.
            ClassName = className ?? throw new ArgumentNullException(nameof(className));
            ClassColor = Color.Transparent;
        }

        /// <summary>
        /// クラスデータクラスを初期化します。
        /// </summary>
        /// <param name="className">クラス名。</param>
        /// <param name="color">クラス色。</param>
        /// <exception cref="ArgumentNullException"><paramref name="className"/>がnullです。</exception>
        public ClassData(string className, Color color)
        {
            ClassName = className ?? throw new ArgumentNullException(nameof(className));
            ClassColor = color;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// このクラスを未知のクラスに設定します。
        /// </summary>
        public void SetUnknownClass()
        {
            // The switch is one-way, because no member resets IsUnknownClass to false.
            IsUnknownClass = true;
        }

        /// <summary>
        /// クラスの名前を更新します。
        /// </summary>
        /// <param name="className">クラス名。</param>
        /// <exception cref="ArgumentNullException"><paramref name="className"/>がnullです。</exception>
        public void UpdateClassName(string className)
        {
            // Only the name changes; the color, IsFoundColor and IsUnknownClass keep their values.
            ClassName = className ?? throw new ArgumentNullException(nameof(className));
        }

        /// <summary>
        /// クラスの色を更新します。
        /// </summary>
        /// <param name="color">クラス色。</param>
        public void UpdateClassColor(Color color)
        {
            // IsFoundColor is left as it is, so a color set here does not count as found unless it
            // also came through ConvertColorFromString.
            ClassColor = color;
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// デシリアライズ時のイベントハンドラ。
        /// </summary>
        /// <param name="context">アクセス情報。</param>
        [OnDeserializing]
        private void _OnDeserializing(StreamingContext context)
        {
            // Data-contract deserialization runs neither the constructors nor the field
            // initializers. This handler is what gives a record red when it lacks "classColor".
            ClassColor = Color.Red;
        }

        #endregion
    }
}
