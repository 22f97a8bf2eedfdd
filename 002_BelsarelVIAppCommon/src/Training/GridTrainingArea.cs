/*
 * Defines a training or inspection area as a grid of Rows by Columns cells over an image, where
 * the cells whose value is true are selected in a sparse matrix. In fixed mode one matrix applies
 * to every image; otherwise a dictionary keyed by image file name holds a matrix per image.
 * GetROIs and GetBoundingBoxes scale selected cell indices to pixel rectangles using size divided
 * by grid counts. GetGridBoundingBoxes yields every cell, and UpdateBoundingBox maps a pixel back
 * to a cell and toggles it. Rows, Columns, IsFixed and the matrices are shared state read by all
 * of these methods.
 */
using Belsarel.VI.App.Common.Utility;
using Belsarel.VI.Core.Data;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.Training
{
    /// <summary>
    /// グリッド学習エリアクラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class GridTrainingArea : TrainingArea
    {
        /// <summary>
        /// 固定グリッドの可否
        /// <para>固定グリッドでは画像によらず学習（検査）範囲が固定となる</para>
        /// <para>非固定グリッドでは画像ファイル名で学習（検査）範囲をマッチング</para>
        /// </summary>
        [DataMember(Name = "isFixed")]
        public bool IsFixed { get; set; }

        /// <summary>
        /// 固定グリッドの座標マトリクス
        /// </summary>
        [DataMember(Name = "matrix")]
        public SparseMatrix<bool> Matrix { get; set; }

        /// <summary>
        /// グリッドの行数
        /// </summary>
        [DataMember(Name = "rows")]
        public uint Rows { get; set; }

        /// <summary>
        /// グリッドの列数
        /// </summary>
        [DataMember(Name ="columns")]
        public uint Columns { get; set; }

        /// <summary>
        /// 非固定グリッドの座標マトリクス
        /// </summary>
        [DataMember(Name = "imageMatrix")]
        public Dictionary<string, SparseMatrix<bool>> ImageMatrix { get; set; }

        /// <summary>
        /// グリッド学習エリアクラスのコンストラクタ
        /// </summary>
        /// <param name="isFixed">固定グリッドの可否</param>
        /// <param name="rows">行数</param>
        /// <param name="columns">列数</param>
        /// <param name="matrix">固定グリッドの座標マトリクス</param>
        /// <param name="imageMatrix">非固定グリッドの座標マトリクス</param>
        public GridTrainingArea(bool isFixed, uint rows, uint columns, SparseMatrix<bool> matrix, Dictionary<string, SparseMatrix<bool>> imageMatrix)
            : base(TrainingAreaType.GridArea)
        {
            this.IsFixed = isFixed;

            this.Rows = rows;
            this.Columns = columns;

            this.Matrix = matrix;
            this.ImageMatrix = imageMatrix;
        }

        /// <summary>
        /// グリッド学習単位で学習（検査）領域を取得する
        /// </summary>
        /// <param name="image">データセット画像</param>
        /// <returns>学習（検査）領域 リスト</returns>
        public override IReadOnlyList<IBoundingBox> GetROIs(IDatasetImage image)
        {
            if (image == null)
                throw new ArgumentNullException(nameof(image));

            var rois = new List<IBoundingBox>();

            // The matrix is chosen by mode: the shared one when fixed, otherwise the entry for
            // this image's file name. An image with no entry yields an empty list rather than an
            // error.
            SparseMatrix<bool> matrix;
            if (this.IsFixed)
            {
                matrix = this.Matrix;
            }
            else if (this.ImageMatrix.ContainsKey(image.FileName))
            {
                matrix = this.ImageMatrix[image.FileName];
            }
            else
            {
                return rois;
            }

            // The pixel size is read from the image file itself. A missing size is treated as
            // invalid data and throws with the file path as the message.
            var result = ImageUtils.ReadInformation(image.ImageFilePath);
            if (result.Size == null)
                throw new InvalidDataException(image.ImageFilePath);

            var size = result.Size ?? new(0,0);
            var width = size.Width;
            var height = size.Height;

            // These are the cell sizes in pixels. Example: a 1000 by 600 image with 3 columns and
            // 4 rows gives wRate 333.33 and hRate 150.
            var wRate = (double)width / (double)this.Columns;
            var hRate = (double)height / (double)this.Rows;

            // A rate below 1 means a cell would be under one pixel wide or tall, so no regions are
            // returned at all.
            if (wRate < 1 || hRate < 1)
                return rois;

            // Only true cells become regions. Continuing the example, row 1, column 2 gives x =
            // round(666.67) = 667, y = 150, width round(333.33) = 333 and height 150. Position and
            // size are rounded separately, so neighbouring cells can leave a one-pixel gap (column
            // 1 ends at 666) or overlap.
            rois.AddRange(matrix.Matrix.
                Where(r => r.Value).
                Select(r => new { r, x = (int)Math.Round(r.Key.Column * wRate, MidpointRounding.AwayFromZero) }).
                Select(result => new { result, y = (int)Math.Round(result.r.Key.Row * hRate, MidpointRounding.AwayFromZero) }).
                Select(result => new BoundingBox
                {
                    Rect = new System.Drawing.Rectangle(result.result.x, result.y, (int)Math.Round(wRate, MidpointRounding.AwayFromZero), (int)Math.Round(hRate, MidpointRounding.AwayFromZero)),
                    Angle = 0d
                }));

            return rois;
        }

        /// <summary>
        /// グリッドの外接矩形リストを取得する
        /// <para>UIモデル用のメソッド</para>
        /// </summary>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        /// <returns>外接矩形リスト</returns>
        public List<IBoundingBox> GetGridBoundingBoxes(int width, int height)
        {
            // Unlike GetBoundingBoxes, every cell is returned whatever the matrix holds, in
            // row-major order. It uses the caller's width and height instead of reading an image
            // file.
            var columnRate = (double)width / (double)this.Columns;
            var rowRate = (double)height / (double)this.Rows;

            var trainingArea = new List<IBoundingBox>();
            for (int r = 0; r < this.Rows; r++)
            {
                for (int c = 0; c < this.Columns; c++)
                {
                    var xposition = (int)Math.Round(c * columnRate, MidpointRounding.AwayFromZero);
                    var yposition = (int)Math.Round(r * rowRate, MidpointRounding.AwayFromZero);

                    // Example: width 100 with 3 columns gives columnRate 33.33, so columns start
                    // at 0, 33 and 67, each 33 wide.
                    trainingArea.Add(new BoundingBox
                    {
                        Rect = new System.Drawing.Rectangle(xposition, yposition, (int)Math.Round(columnRate, MidpointRounding.AwayFromZero), (int)Math.Round(rowRate, MidpointRounding.AwayFromZero)),
                        Angle = 0d
                    });
                }
            }

            return trainingArea;
        }

        /// <summary>
        /// 座標マトリクスを更新する
        /// <para>UIモデル用のメソッド</para>
        /// </summary>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="fileName">ファイル名（非固定グリッド学習の場合に使用）</param>
        public void UpdateBoundingBox(int width, int height, int x, int y, string fileName = null)
        {
            // The point is mapped back to a cell by dividing by the cell size and truncating.
            // Example: width 100 and 4 columns give columnRate 25, so x = 60 becomes 2.4 and then
            // column 2.
            var columnRate = (double)width / (double)this.Columns;
            var rowRate = (double)height / (double)this.Rows;

            var r = (uint)(y / rowRate);
            var c = (uint)(x / columnRate);

            var index = new SparseMatrixIndexer(r, c);
            // In fixed mode the call toggles the cell: an existing entry is removed, otherwise it
            // is added as true. This method never stores a false entry.
            if (this.IsFixed)
            {
                if (this.Matrix.Matrix.ContainsKey(index))
                {
                    this.Matrix.Remove(index);
                }
                else
                {
                    this.Matrix.Add(index, true);
                }
            }
            else
            {
                // In per-image mode a null file name makes the call do nothing. A file name seen
                // for the first time gets a new Rows by Columns matrix holding just this cell.
                if (fileName != null)
                {
                    if (this.ImageMatrix.ContainsKey(fileName))
                    {
                        if (this.ImageMatrix[fileName].Matrix.ContainsKey(index))
                        {
                            this.ImageMatrix[fileName].Remove(index);
                        }
                        else
                        {
                            this.ImageMatrix[fileName].Add(index, true);
                        }
                    }
                    else
                    {
                        var matrix = new SparseMatrix<bool>(this.Rows, this.Columns);
                        matrix.Add(index, true);
                        this.ImageMatrix.Add(fileName, matrix);
                    }
                }
            }
        }

        /// <summary>
        /// グリッドの外接矩形リストを取得する
        /// <para>UIモデル用のメソッド</para>
        /// </summary>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        /// <param name="fileName">ファイル名</param>
        /// <returns>外接矩形リスト</returns>
        public List<IBoundingBox> GetBoundingBoxes(int width, int height, string fileName = null)
        {
            // Matrix selection mirrors GetROIs, but a null or unknown file name returns an empty
            // list. Here the pixel size comes from the caller, and there is no check that cells
            // are at least one pixel.
            SparseMatrix<bool> matrix;
            if (this.IsFixed)
            {
                matrix = this.Matrix;
            }
            else
            {
                if (fileName == null || !this.ImageMatrix.ContainsKey(fileName))
                {
                    return new List<IBoundingBox>();
                }

                matrix = this.ImageMatrix[fileName];
            }

            var columnRate = (double)width / (double)this.Columns;
            var rowRate = (double)height / (double)this.Rows;

            // Only true entries become rectangles, positioned and sized with the same
            // away-from-zero rounding as GetROIs, then cast to the interface type for the returned
            // list.
            return matrix.Matrix.
                Where(r => r.Value).
                Select(r => new { r, x = (int)Math.Round(r.Key.Column * columnRate, MidpointRounding.AwayFromZero) }).
                Select(result => new { result, y = (int)Math.Round(result.r.Key.Row * rowRate, MidpointRounding.AwayFromZero) }).
                Select(result => new BoundingBox
                {
                    Rect = new System.Drawing.Rectangle(result.result.x, result.y, (int)Math.Round(columnRate, MidpointRounding.AwayFromZero), (int)Math.Round(rowRate, MidpointRounding.AwayFromZero)),
                    Angle = 0d
                }).Cast<IBoundingBox>().ToList();
        }
    }
}
