using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Serialization;

namespace Belsarel.VI.Core.Package;

/// <summary>
///     Represents information about a BelsarelApp package (.MAPack).
/// </summary>
[DataContract]
public class AppPackage : IAppPackage
{
    /// <summary>
    ///     The default file extension for BelsarelApp packages.
    /// </summary>
    public const string DefaultPackageFileExtension = ".mapack";

    /// <summary>
    /// These fields stay null after the parameterless constructor until serialization or the
    /// setters fill them, so Name, Version and FileName can be null there.
    /// </summary>
    private string _name;
    private string _version;
    private string _fileName;
    private bool _isMsixPackage;

    /// <summary>
    ///     Parameterless constructor for serialization purposes.
    /// </summary>
    public AppPackage()
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="AppPackage" /> class.
    /// </summary>
    /// <param name="name">The name of the package.</param>
    /// <param name="version">The version of the package.</param>
    /// <param name="fileName">The file name of the package.</param>
    /// <param name="isMsixPackage">
    ///     Whether the package is in MSIX format.
    ///     NOTE: When the <paramref name="isMsixPackage" /> is <c>True</c>, reading/writing package contents may not work as
    ///     expeceted.
    /// </param>
    /// <exception cref="ArgumentNullException">Throws when one or more argument is null.</exception>
    public AppPackage(string name, string version, string fileName, bool isMsixPackage = false)
    {
        // The null checks run only in this constructor; the public setters accept null, so an
        // instance can still lose a value after it is built.
        Name = name ?? throw new ArgumentNullException(nameof(name));
        Version = version ?? throw new ArgumentNullException(nameof(version));
        FileName = fileName ?? throw new ArgumentNullException(nameof(fileName));
        // MSIX packages are only flagged here; per the parameter note, reading or writing their
        // contents may not behave as expected.
        IsMsixPackage = isMsixPackage;
    }

    /// <inheritdoc />
    [DataMember(Name = "name")]
    public string Name
    {
        get => _name;
        set => _name = value;
    }

    /// <inheritdoc />
    [DataMember(Name = "version")]
    public string Version
    {
        get => _version;
        set => _version = value;
    }

    /// <inheritdoc />
    [DataMember(Name = "fileName")]
    public string FileName
    {
        get => _fileName;
        set => _fileName = value;
    }

    /// <inheritdoc />
    [DataMember(Name = "isMsixPackage")]
    public bool IsMsixPackage
    {
        get => _isMsixPackage;
        set => _isMsixPackage = value;
    }

    /// <inheritdoc />
    [IgnoreDataMember] // Meaningless for serialization
    public string PackageDirName => Name + MAUtility.PackageFileDirSeparator + Version;


    /// <inheritdoc />
    public virtual string ToJson()
    {
        // The JsonSerializer here comes from Belsarel.VI.Core.Serialization, not System.Text.Json;
        // virtual so subclasses can change the JSON they produce.
        return JsonSerializer.ToJsonString(this);
    }
}
