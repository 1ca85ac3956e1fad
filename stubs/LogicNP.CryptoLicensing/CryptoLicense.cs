// Stand-in for the LogicNP CryptoLicensing client library, which no registry here serves.
// It stands for a licence server that always refuses: no licence loads, the status is never
// Valid and no licence data is held. It makes no key, and no key, setting or date passes it.
using System;
using System.Security.Cryptography;
using System.Text;

namespace LogicNP.CryptoLicensing
{
    public enum LicenseStatus { NotValidated, Valid, InValid }

    public enum LicenseStorageMode { None, File }

    public enum LicenseFeatures { None = 0 }

    public class CryptoLicense
    {
        public string ValidationKey { get; set; }
        public LicenseStorageMode StorageMode { get; set; }
        public string RegistryStoragePath { get; set; } = "";
        public string LicenseServiceURL { get; set; }

        /// <summary>A licence code given to activate; this stand-in accepts none.</summary>
        public string LicenseCode
        {
            get { return licenseCode; }
            set
            {
                licenseCode = value;
                Status = LicenseStatus.InValid;
            }
        }
        private string licenseCode;

        /// <summary>Never Valid: this stand-in holds no licence.</summary>
        public LicenseStatus Status { get; private set; } = LicenseStatus.NotValidated;

        /// <summary>Always refuses: there is no stored licence to load.</summary>
        public bool Load()
        {
            Status = LicenseStatus.InValid;
            return false;
        }

        /// <summary>Nothing is stored: no licence is ever valid here.</summary>
        public bool Save() { return false; }

        public bool Deactivate() { return false; }

        public bool Remove() { return false; }

        /// <summary>A code made from this machine's name and user, as hex of its SHA-1 hash.</summary>
        public string GetLocalMachineCodeAsString()
        {
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.UserName));
                return BitConverter.ToString(hash, 0, 10).Replace("-", "");
            }
        }

        /// <summary>No licence data is held, so every field is empty.</summary>
        public string GetUserDataFieldValue(string fieldName, string separator) { return ""; }

        public bool IsFeaturePresent(LicenseFeatures feature, bool checkStatus) { return false; }
    }
}
