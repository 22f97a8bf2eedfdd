/*
 * Represents one image slot in a composite capture: an image type, a 1-based row and column in the
 * tile grid, and a color type, all serialized through DataContract. The item counts as in use only
 * when its image type is switched on and both indices are positive. It checks a parameter's item
 * list for other in-use items that would clash with it, using rules that depend on the parameter's
 * composite mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Imaging.CompositeImage;

/*合成画像です。*/
[DataContract]
[KnownType(typeof(ImageType))]
[KnownType(typeof(Keyence.KeyenceImageType))]
public class CompositeImageItem
{
    /*コンストラクターです。*/
    public CompositeImageItem()
    {
    }

    /*画像タイプ。*/
    [DataMember(Name = "imageType")]
    public IImageType ImageType { get; set; }

    /*使用する画像タイプ。*/
    [DataMember(Name = "useImageType")]
    private bool _UseImageType { get; set; }

    /// <summary>
    /// Turning the flag on lifts any row or column at or below 1 up to 1, so an item pushed to -1
    /// by CompositeImageParameter.FixInvalidValues becomes placeable again at (1,1); turning it off
    /// leaves the indices as they are.
    /// </summary>
    public bool UseImageType
    {
        get => _UseImageType;
        set
        {
            _UseImageType = value;
            if (value)
            {
                if (RowIndex <= 1)
                {
                    RowIndex = 1;
                }

                if (ColumnIndex <= 1)
                {
                    ColumnIndex = 1;
                }
            }
        }
    }

    /*行の位置。*/
    [DataMember(Name = "rowIndex")]
    public int RowIndex { get; set; } = 1;

    /*0起算行の位置。*/
    public int RowIndexFrom0 => RowIndex - 1;

    /*列の位置。*/
    [DataMember(Name = "columnIndex")]
    public int ColumnIndex { get; set; } = 1;

    /*0起算列の位置。*/
    public int ColumnIndexFrom0 => ColumnIndex - 1;

    /*カラーのタイプです。*/
    [DataMember(Name = "colorType")]
    public ColorType ColorType { get; set; } = ColorType.Bgr;

    /*アイテムを使用するかどうかです。*/
    public bool UseItem => UseImageType && RowIndex > 0 && ColumnIndex > 0;

    /*コンフリクトが発生しているリストを返します。*/
    public IList<CompositeImageItem> GetConflictCompositeImageItem(CompositeImageParameter compositeImageParameter)
    {
        if (compositeImageParameter == null)
        {
            throw new ArgumentNullException(nameof(compositeImageParameter));
        }

        var conflict = new List<CompositeImageItem>();

        // ImageTypeが合致するもの以外を取得
        var items =
            compositeImageParameter.CompositeImageItems?.Where(a => a.ImageType.Id != ImageType.Id && a.UseItem)
                .ToList();
        // Returns an empty list when this item is not in use or no other in-use item with a
        // different image type Id exists; a null item list also ends here.
        if (items == null || !items.Any() || !UseItem)
        {
            return conflict;
        }

        switch (compositeImageParameter.CompositeImageType)
        {
            // In single-shot mode only one image type may be active, so every other in-use item
            // conflicts regardless of position.
            case CompositeImageType.SingleShot:
                conflict = items;
                break;

            case CompositeImageType.GrayTiling:
                // In gray tiling, two items conflict only when they occupy the same cell.
                conflict = items.Where(a => a.RowIndex == RowIndex && a.ColumnIndex == ColumnIndex)
                    .ToList();
                break;

            case CompositeImageType.ColorTiling:
                {
                    // 行列が一致するものを重複項目とする。

                    var rcconflict = items.Where(a => a.RowIndex == RowIndex && a.ColumnIndex == ColumnIndex)
                        .ToList();

                    if (rcconflict.Any())
                    {
                        // A Raw item clashes with everything in its cell; any other color clashes
                        // only with the same color or with Raw, e.g. a Bgr item conflicts with a
                        // Bgr or Raw item at the same row and column.
                        if (ColorType == ColorType.Raw)
                        {
                            conflict = rcconflict;
                        }
                        else
                        {
                            conflict = rcconflict.Where(a => a.ColorType == ColorType || a.ColorType == ColorType.Raw)
                                .ToList();
                        }
                    }

                    break;
                }
        }

        // Composite types without a case here return the empty list.
        return conflict;
    }
}
