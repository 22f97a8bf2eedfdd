/*
 * Models a sparse matrix as a dictionary from (row, column) keys to values, with recorded Rows and
 * Columns; both types are data-contract serializable. SparseMatrixIndexer provides value equality
 * and a matching hash, so separate instances with the same coordinates reach the same entry. Add
 * and Remove ignore duplicate or absent keys instead of throwing.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    [Serializable]
    [DataContract]
    public class SparseMatrix<T>
    {
        #region Public properties

        [DataMember(Name = "rows")]
        public uint Rows { get; private set; }

        [DataMember(Name = "columns")]
        public uint Columns { get; private set; }

        [DataMember(Name = "matrix")]
        public Dictionary<SparseMatrixIndexer, T> Matrix { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The dimensions are only recorded. Add does not check indices against them, so a key
        /// outside Rows by Columns is stored as is.
        /// </summary>
        public SparseMatrix(uint rows, uint columns)
        {
            Rows = rows;
            Columns = columns;
            Matrix = new Dictionary<SparseMatrixIndexer, T>();
        }

        #endregion

        #region Public methods

        public void Add(SparseMatrixIndexer sparseMatrixIndexer, T value)
        {
            // The first write wins: Add((1,2), "a") followed by Add((1,2), "b") keeps "a". A null
            // indexer throws from ContainsKey.
            if (!Matrix.ContainsKey(sparseMatrixIndexer))
            {
                Matrix.Add(sparseMatrixIndexer, value);
            }
        }

        public void Remove(SparseMatrixIndexer sparseMatrixIndexer)
        {
            if (Matrix.ContainsKey(sparseMatrixIndexer))
            {
                Matrix.Remove(sparseMatrixIndexer);
            }
        }

        #endregion
    }

    [Serializable]
    [DataContract]
    public class SparseMatrixIndexer
    {
        #region Public properties

        [DataMember(Name = "row")]
        public uint Row { get; private set; }

        [DataMember(Name = "column")]
        public uint Column { get; private set; }

        #endregion

        #region Constructors

        public SparseMatrixIndexer(uint row, uint column)
        {
            Row = row;
            Column = column;
        }

        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            if (obj is SparseMatrixIndexer other)
            {
                // Delegates to the typed overload; null or a non-indexer object compares false.
                return Equals(other);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // The hash is built from the same pair Equals compares, so equal coordinates give
            // equal hashes, which dictionary lookup requires.
            return (Row, Column).GetHashCode();
        }

        #endregion

        #region Public methods

        public static bool operator ==(SparseMatrixIndexer left, SparseMatrixIndexer right)
        {
            // Two nulls are equal; a null and a non-null are not.
            return left is null ? right is null : left.Equals(right);
        }

        public static bool operator !=(SparseMatrixIndexer left, SparseMatrixIndexer right)
        {
            // Always the opposite of ==, including when either operand is null.
            return !(left == right);
        }

        /// <summary>
        /// Equality is by coordinates only, and a null argument is never equal.
        /// </summary>
        public bool Equals(SparseMatrixIndexer other)
        {
            if (other is null)
            {
                return false;
            }

            return Row == other.Row && Column == other.Column;
        }

        #endregion
    }
}
