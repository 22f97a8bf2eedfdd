/*
 * Holds a composite-capture setting: a name, a device config, the composite mode, a tiling layout,
 * and the list of CompositeImageItem slots, stored as JSON in .mcip files. The device constructor
 * sets single-shot mode and copies the device's config through ChangeDevice. InitializeItems then
 * builds one slot per image type the device offers. FixInvalidValues keeps only one active slot in
 * single-shot mode and moves slots outside the tiling grid to -1, which makes
 * CompositeImageItem.UseItem false. Migrate renames a stored Windows device config so it matches a
 * currently available device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Imaging.Basler;
using Belsarel.VI.Core.Imaging.FileSystem;
using Belsarel.VI.Core.Imaging.Keyence;
using Belsarel.VI.Core.Imaging.Nikon;
using Belsarel.VI.Core.Imaging.Omron;
using Belsarel.VI.Core.Imaging.Plugin;
using Belsarel.VI.Core.Imaging.Sony;
using Belsarel.VI.Core.Imaging.ToshibaTeli;
using Belsarel.VI.Core.Imaging.VideoCapture.Windows;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Serialization;

namespace Belsarel.VI.Core.Imaging.CompositeImage;

/*合成画像のパラメーターです。*/
[DataContract]
[KnownType(typeof(ImagingDeviceConfig))]
[KnownType(typeof(FileBaseImagingDeviceConfig))]
[KnownType(typeof(WindowsDeviceConfig))]
[KnownType(typeof(KeyenceImagingDeviceConfig))]
[KnownType(typeof(NikonImagingDeviceConfig))]
[KnownType(typeof(OmronImagingDeviceConfig))]
[KnownType(typeof(BaslerImagingDeviceConfig))]
[KnownType(typeof(ToshibaTeliImagingDeviceConfig))]
[KnownType(typeof(SonyImagingDeviceConfig))]
[KnownType(typeof(FolderImagingDeviceConfig))]
[KnownType(typeof(PluginImagingDeviceConfig))]
public class CompositeImageParameter
{
    /*既定の拡張子です。*/
    public const string DefaultCompositeImageParameterExtension = ".mcip";

    /*コンストラクターです。*/
    public CompositeImageParameter()
    {
    }

    /*コンストラクターです。*/
    public CompositeImageParameter(IImagingDevice device)
    {
        CompositeImageType = CompositeImageType.SingleShot;
        Name = nameof(CompositeImageParameter);
        // The device must be non-null; only its Config is used, via a JSON round trip.
        ChangeDevice(device.Config);
    }

    /*パラメーターの名前です。*/
    [DataMember(Name = "name")]
    public string Name { get; set; }

    /*デバイスのコンフィグです。*/

    [DataMember(Name = "imagingDeviceConfig")]
    public IImagingDeviceConfig ImagingDeviceConfig { get; set; }

    /// <summary>
    /// Throws NullReferenceException while ImagingDeviceConfig is unset, for example after the
    /// parameterless constructor.
    /// </summary>
    public string DeviceName => ImagingDeviceConfig.Name;

    /*合成画像のタイプです。*/
    [DataMember(Name = "compositeImageType")]
    public CompositeImageType CompositeImageType { get; set; } = CompositeImageType.SingleShot;

    /*タイリングのタイプです。*/
    [DataMember(Name = "compositeImageTilingType")]
    public CompositeImageTilingType CompositeImageTilingType { get; set; } = CompositeImageTilingType.R1C1;

    /*タイリングの行の数です。*/
    public int TilingRowCount
    {
        get
        {
            // Reads the row count from the RxCy layout name; unlisted values give 0.
            switch (CompositeImageTilingType)
            {
                case CompositeImageTilingType.R1C1:
                case CompositeImageTilingType.R1C2:
                case CompositeImageTilingType.R1C3:
                    return 1;

                case CompositeImageTilingType.R2C1:
                case CompositeImageTilingType.R2C2:
                    return 2;

                case CompositeImageTilingType.R3C1:
                    return 3;

                default:
                    return 0;
            }
        }
    }

    /*タイリングの列の数です。*/
    public int TilingColumnCount
    {
        get
        {
            // Same mapping for columns; with a 0 here, FixInvalidValues sets every item's
            // ColumnIndex to -1 because even 1 exceeds 0.
            switch (CompositeImageTilingType)
            {
                case CompositeImageTilingType.R1C1:
                case CompositeImageTilingType.R2C1:
                case CompositeImageTilingType.R3C1:
                    return 1;

                case CompositeImageTilingType.R1C2:
                case CompositeImageTilingType.R2C2:
                    return 2;

                case CompositeImageTilingType.R1C3:
                    return 3;

                default:
                    return 0;
            }
        }
    }

    /*合成画像のアイテムです。*/
    [DataMember(Name = "CompositeImageItems")]
    public List<CompositeImageItem> CompositeImageItems { get; set; }

    /*CompositeImageItemsのTypeIDリスト。*/
    public IEnumerable<string> CompositeImageItemsTypeID =>
        CompositeImageItems?.Select(a => a.ImageType.Id).Distinct() ?? new List<string>();

    /*処理対象ファイルフィルターです。*/
    public static string SupportedFileTypeFilter => "Composite image parameter (*.mcip)|*.mcip";

    /*マイグレーションします。*/
    public void Migrate(IReadOnlyList<IImagingDevice> availableDevices)
    {
        // A null device list leaves the config unchanged.
        if (availableDevices == null)
        {
            return;
        }

        // UsbCameraタイプのパラメータだったら
        if (ImagingDeviceConfig is WindowsDeviceConfig)
        {
            // SimplifiedNameを検索
            var deviceWithSimplifiedName = availableDevices.FirstOrDefault(IsSimplifiedNameMatch);
            // The exact-name match is looked up separately from the simplified-name match, which
            // needs the device's SimplifiedName to equal the stored name while its full Name
            // differs.
            var deviceWithName = availableDevices.FirstOrDefault(IsNameMatch);

            // The device that already matches by full name receives the stored friendly name,
            // whether or not a rename follows.
            deviceWithName?.UpdateFriendlyName(ImagingDeviceConfig.FriendlyName);

            if (deviceWithSimplifiedName != null)
            {
                LogManager.Logger.Information("Migration was started: " + DeviceName);

                // DeviceName reads the config name, so the start log shows the old name and the
                // end log shows the new full name.
                ImagingDeviceConfig.Name = deviceWithSimplifiedName.Name;
                LogManager.Logger.Information("Migration was ended: " + DeviceName);
            }
        }
    }

    /*デバイスを変更します。*/
    public void ChangeDevice(IImagingDeviceConfig deviceConfig)
    {
        // Copy instance
        var json = JsonSerializer.ToJsonString(deviceConfig);

        // Only the config types listed below are copied; any other type leaves ImagingDeviceConfig
        // as it was.
        switch (deviceConfig)
        {
            case WindowsDeviceConfig:
                ImagingDeviceConfig = JsonSerializer.FromJsonString<WindowsDeviceConfig>(json);
                break;

            case NikonImagingDeviceConfig:
                ImagingDeviceConfig = JsonSerializer.FromJsonString<NikonImagingDeviceConfig>(json);
                break;

            case OmronImagingDeviceConfig:
                ImagingDeviceConfig = JsonSerializer.FromJsonString<OmronImagingDeviceConfig>(json);
                break;

            case KeyenceImagingDeviceConfig:
                ImagingDeviceConfig = JsonSerializer.FromJsonString<KeyenceImagingDeviceConfig>(json);
                break;

            case BaslerImagingDeviceConfig:
                ImagingDeviceConfig = JsonSerializer.FromJsonString<BaslerImagingDeviceConfig>(json);
                break;

            case ToshibaTeliImagingDeviceConfig:
                ImagingDeviceConfig = JsonSerializer.FromJsonString<ToshibaTeliImagingDeviceConfig>(json);
                break;

            case SonyImagingDeviceConfig:
                ImagingDeviceConfig = JsonSerializer.FromJsonString<SonyImagingDeviceConfig>(json);
                break;

            case FolderImagingDeviceConfig:
                ImagingDeviceConfig = JsonSerializer.FromJsonString<FolderImagingDeviceConfig>(json);
                break;

            case PluginImagingDeviceConfig:
                ImagingDeviceConfig = JsonSerializer.FromJsonString<PluginImagingDeviceConfig>(json);
                break;
        }
    }

    /*保存します。*/
    public void Save(string filePath)
    {
        // Creates the missing parent folder before the file is written.
        var dir = Path.GetDirectoryName(filePath);
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        JsonSerializer.Serialize(this, filePath);
    }

    /*読み込みます。*/
    public CompositeImageParameter Load(string filePath)
    {
        // Does not read or change this instance; it returns a separately deserialized object, or
        // null when the file is absent.
        if (File.Exists(filePath))
        {
            return JsonSerializer.Deserialize<CompositeImageParameter>(filePath);
        }

        return null;
    }

    /*アイテムの初期化です。*/
    public void InitializeItems(IImagingDevice device)
    {
        // Each image type becomes one item with default row 1, column 1 and Bgr color, with its
        // image type switched off.
        var item = device.MultiCaptureImageTypes.Select(a => new CompositeImageItem
        {
            ImageType = a
        }).ToList();

        // 最初のUseImageTypeをonにします。
        var first = item.FirstOrDefault();
        if (first != null)
        {
            // Goes through the property, so the row and column clamp to at least 1 also runs.
            first.UseImageType = true;
        }

        CompositeImageItems = item;
    }

    /*パラメーターを適用します。*/
    public void ApplyParameter(CompositeImageParameter compositeImageParameter)
    {
        if (compositeImageParameter == null)
        {
            throw new ArgumentNullException(nameof(compositeImageParameter));
        }

        CompositeImageType = compositeImageParameter.CompositeImageType;

        // The source's list reference is taken as is, so both parameters share the same item
        // objects afterwards; Name, device config and tiling type are not copied.
        CompositeImageItems = compositeImageParameter.CompositeImageItems;
    }

    /*不正な値を修正します。*/
    public void FixInvalidValues(CompositeImageItem priorityItem = null)
    {
        if (CompositeImageItems?.Any() == true)
        {
            if (CompositeImageType == CompositeImageType.SingleShot)
            {
                // 単一撮像の場合は最優先最上段を残します。
                if (priorityItem != null)
                {
                    // Every active item except the priority one is switched off.
                    foreach (var item in CompositeImageItems.Where(a =>
                                 a != priorityItem && a.UseImageType))
                    {
                        item.UseImageType = false;
                    }
                }

                // 使用しているものがない場合は最上段を有効化します。
                if (CompositeImageItems.FirstOrDefault(a => a.UseImageType) == null)
                {
                    // 優先アイテム以外を優先します
                    var itemsEnabledImageType = CompositeImageItems.Where(a => a != priorityItem);
                    // If nothing is active, the first non-priority item is enabled. The priority
                    // item is enabled only when it is the sole item. Example: items A (priority),
                    // B and C, with A off, end with B on.
                    if (itemsEnabledImageType.Any())
                    {
                        itemsEnabledImageType.First().UseImageType = true;
                    }
                    else if (priorityItem != null)
                    {
                        priorityItem.UseImageType = true;
                    }
                }
            }

            // タイルの行と列の数を超えている場合の修正
            foreach (var item in CompositeImageItems)
            {
                // Runs in every mode, single-shot included. Example: layout R1C2 gives 1 row and 2
                // columns, so an item at row 2, column 2 gets RowIndex -1 and keeps column 2.
                var tilingRowCount = TilingRowCount;
                var tilingColumnCount = TilingColumnCount;
                if (item.RowIndex > tilingRowCount)
                {
                    // UseItemがfalseとなるように、
                    item.RowIndex = -1;
                }

                if (item.ColumnIndex > tilingColumnCount)
                {
                    // UseItemがfalseとなるように、
                    item.ColumnIndex = -1;
                }
            }
        }
    }
    
    /*同等のCompositeImageParameterを除去してください。*/
    public static List<CompositeImageParameter> Distinct(IReadOnlyList<CompositeImageParameter> parameters)
    {
        var distincted = new List<CompositeImageParameter>();

        foreach (var item in parameters)
        {
            // The first parameter with a given Name and DeviceName pair is kept and later ones are
            // dropped, preserving input order.
            if (!distincted.Any(a => a.Name == item.Name && a.DeviceName == item.DeviceName))
            {
                distincted.Add(item);
            }
        }
        return distincted;
    }

    /*SimplifiedNameが一致するものかどうか。*/
    private bool IsSimplifiedNameMatch(IImagingDevice a)
    {
        // Example: a stored name equal to a device's SimplifiedName, while that device's Name is
        // longer, counts as a match for renaming.
        return a.SimplifiedName == ImagingDeviceConfig.Name && a.Name != ImagingDeviceConfig.Name;
    }

    /*Nameが一致するものかどうか。*/
    private bool IsNameMatch(IImagingDevice a)
    {
        // Exact comparison of the device Name with the stored config name.
        return a.Name == ImagingDeviceConfig.Name;
    }
}
