using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Security;
using System.Security.Policy;
using System.Diagnostics;
using System.Windows.Forms;
using renraVia.org.calleLio.update;

namespace RenraViaOutlookAddin
{
    [RunInstaller(true)]
    public class Installer : System.Configuration.Install.Installer
    {
        // Remove the code below to use CAS security to install VSTO solution
        private string installPolicyLevel = "Machine";
        private string namedPermissionSet = "FullTrust";

        // Remove the code below to use no security to install VSTO solution
        private string codeGroupDescription = "VSTO Permissions for RenraViaOutlookAddin";
        private string productName = "RenraViaOutlookAddin";
        
        private readonly bool debugBreakOnInstall = false;

        // Internal variables.
        private string codeGroupName = "";

        // Properties to use in calculations.
        private string CodeGroupName
        {
            get 
            {
                if (codeGroupName.Length == 0)
                {
                    // The name is built once and then kept, for example "[RenraViaOutlookAddin]
                    // C:\App\*". It is unique per install folder.
                    codeGroupName = "[" + productName + "] " + InstallDirectory;
                }
                return codeGroupName;
            } 
        }

        private string InstallDirectory
        {
            get 
            {
                // The assemblypath value is the full file path, for example
                // "C:\App\RenraViaOutlookAddin.dll". The property turns it into "C:\App\*".
                // Mono's installutil gives no context; the assembly's own file is that path.
                string assemblyPath = Context == null ? GetType().Assembly.Location : Context.Parameters["assemblypath"];
                // Remove the file name and construct the URL evidence.
                string path = assemblyPath.Substring(0,assemblyPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
                if (!path.EndsWith("\\"))
                {
                    path += "\\";
                }path += "*";
                return path;
            }
        }

        public Installer()
            : base()
        {
        }
        
        public override void Install(System.Collections.IDictionary stateSaver)
        {
            base.Install(stateSaver);
            
            string path = this.InstallDirectory;
            // This turns the wildcard URL back into a folder path by cutting "\*" and adding "\".
            // For example, "C:\App\*" becomes "C:\App\".
            path = path.Substring(0, path.Length - 2) + "\\";

            Updater.InstallPath = path;

            // A security setup failure is shown to the user and fails the install, which the
            // installer then rolls back, so no half-configured install is left behind.
            try
            {
                // A runtime without code access security (Mono) has no policy to extend, and
                // Mono 6.8 cannot save its default policy.
                if (SecurityManager.SecurityEnabled)
                    ConfigureCodeAccessSecurity();
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.ToString());
                throw new InstallException("Code access security could not be configured.", ex);
            }
        }

        private void ConfigureCodeAccessSecurity()
        {
            // Get the policy level for our custom install policy level label.
            PolicyLevel policyLevel = GetPolicyLevel();

            // Check if code group exists before creating.
            CodeGroup codeGroup = GetCodeGroup(policyLevel);
            // A group is created only when none with the same name exists, so installing again
            // into the same folder adds nothing more.
            if (codeGroup == null)
            {
                // Define the code group membership condition.
                NamedPermissionSet fullTrustNamedPermissionSet = new NamedPermissionSet(namedPermissionSet);
                // The membership condition matches every assembly loaded from the install folder,
                // because of the trailing "*".
                IMembershipCondition membershipCondition = new UrlMembershipCondition(InstallDirectory);

                // Define the policy statement.
                PolicyStatement policyStatement = new PolicyStatement(fullTrustNamedPermissionSet);
                codeGroup = new UnionCodeGroup(membershipCondition, policyStatement);
                codeGroup.Description = codeGroupDescription;
                codeGroup.Name = codeGroupName;

                // Apply code group to policy level.
                policyLevel.RootCodeGroup.AddChild(codeGroup);
                // Policy changes live only in memory until SavePolicy writes them to disk.
                SecurityManager.SavePolicy();
            }
        }
        
        private PolicyLevel GetPolicyLevel()
        {
            PolicyLevel level = null;

            // Retrieve the enumerator for the security policy hierarchy.
            System.Collections.IEnumerator policyEnumerator = SecurityManager.PolicyHierarchy();
            while(policyEnumerator.MoveNext())
            {
                // Locate the policy that match our label.
                PolicyLevel currentLevel = (PolicyLevel)policyEnumerator.Current;
                // The label comparison is exact, so only the level labelled "Machine" matches.
                if(currentLevel.Label.CompareTo(installPolicyLevel) == 0)
                {
                    level = currentLevel;
                    break;
                }
            } 

            if (level==null)
            {
                // The caller catches this exception: Install rolls back, and Uninstall shows it
                // without stopping.
                throw new ApplicationException("Could not find Machine Policy level. Code Access Security is not configured for this application.");
            }
            return level;
        }

        private CodeGroup GetCodeGroup(PolicyLevel policyLevel)
        {
            // Retrieve all the top level code groups.
            CodeGroup rootCodeGroup = policyLevel.RootCodeGroup;
            System.Collections.IEnumerator codeGroupEnumerator = rootCodeGroup.Children.GetEnumerator();
            while(codeGroupEnumerator.MoveNext())
            {
                // Locate code group that match our name.
                CodeGroup codeGroup = (CodeGroup)codeGroupEnumerator.Current;
                // The match is made on the exact code group name, which includes the install
                // folder. Groups created for other folders are never found or removed.
                if(codeGroup.Name.CompareTo(this.CodeGroupName) == 0)
                {
                    return codeGroup;
                }
            }

            return null;
        }



        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            if (debugBreakOnInstall)
            {
                Debugger.Break();
            }

            // The base uninstall runs first. A later security cleanup failure is only reported and
            // does not undo it.
            base.Uninstall(savedState);

            try
            {
                UninstallCodeAccessSecurity();
            }
            catch(Exception ex)
            {
                MessageBox.Show("Unable to uninstall code access security:\n\n" + ex.ToString());
            }
        }

        private void UninstallCodeAccessSecurity()
        {
            PolicyLevel policyLevel = GetPolicyLevel();
            CodeGroup codeGroup = GetCodeGroup(policyLevel);
            // If no matching group exists, there is nothing to remove and the policy is not saved.
            if (codeGroup!=null)
            {
                policyLevel.RootCodeGroup.RemoveChild(codeGroup);
                SecurityManager.SavePolicy();
            }
        }
    }
}
