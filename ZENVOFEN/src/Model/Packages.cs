/*
 * Declares data shapes for packages: a manifest with its parameters and contents, per-key
 * localized labels and help texts, and repository and version listings. It also declares two
 * holders that pair an int argument with a data context, one of which carries a version as well.
 * The types only hold values and contain no logic.
 */
using System.Collections.Generic;
using Infrastructure.Services;
using MAMPCore;
using MAMPCore.Model;
using Newtonsoft.Json.Linq;
using JsonM = Newtonsoft.Json;

namespace ZENVOFEN.Model
{
    public class PackageContents {
        public ICollection<string> files { get; set; }
        public ICollection<string> db { get; set; }

    }

    public class PackageInfo {
        public string lang;
        public string description;

    }

    public class PackageLocalization {
        public IDictionary<string, string> label { get; set; }
        public IDictionary<string, string> help { get; set; }

    }

    public class PackageManifest {
        public string name;
        public string version;
        public string author;
        public string packager;
        public string start_page;
        public ICollection<PackageParameter> parameters;
        public PackageContents contents;
    }


    public class PackageParameter {
    	public string name;
    	public bool editable;
        public bool show;
    	/// <summary>
    	/// The @ prefix lets the keyword default serve as the field name.
    	/// </summary>
    	public string @default;
    	public PackageLocalization localization;

    }

    public class PackagesVersionsModel {
    	public string version;
    	public string url;
        public int minmamp;
    }

    public class RepositoryPackages
    {
        public List<MAMPCore.Model.SinglePackage> packages;
    }

    public class VersionArgumentComplex
    {
        public int argument { get; set; }
        public IModel dataContext { get; set; }
    }

    public class VersionResultComplex
    {
        public int argument { get; set; }
        public LatestBridatiaVersion version { get; set; }
        public IModel dataContext { get; set; }
    }
}
