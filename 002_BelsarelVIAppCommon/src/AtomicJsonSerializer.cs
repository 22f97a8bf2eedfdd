/*
 * Saves an object as JSON, replacing the destination only after the complete new content has been
 * written to a randomly named file in the same directory. The new file is then swapped in with
 * File.Replace, optionally keeping the old content as filePath + ".mbk". When no destination
 * exists yet, File.Move is used instead.
 */
using Belsarel.VI.Core.Serialization;
using System;
using System.Collections.Generic;
using System.IO;

namespace Belsarel.VI.App.Common
{
  public static class AtomicJsonSerializer
  {
    public const string BackupFileExtension = ".mbk";

    public static void Serialize<T>(T target, string filePath, IEnumerable<Type> knownTypes = null, bool createBuckup = false, bool writeThrough = false)
    {
      string tempFilePath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetRandomFileName());

      try
      {
        if (writeThrough)
        {
          JsonSerializer.SerializeWithWriteThrough(target, tempFilePath, knownTypes);
        }
        else
        {
          JsonSerializer.Serialize(target, tempFilePath, knownTypes);
        }
        
        if (File.Exists(filePath))
        {
          string backupFilePath = (createBuckup == true) ? filePath + BackupFileExtension : null;
          File.Replace(tempFilePath, filePath, backupFilePath);
        }
        else
        {
          File.Move(tempFilePath, filePath);
        }
      }
      catch (Exception)
      {
        // On any failure the temporary file is removed and the exception is rethrown, leaving the
        // existing destination file as it was.
        if (File.Exists(tempFilePath))
        {
          File.Delete(tempFilePath);
        }
        throw;
      }
    }

  }
}
