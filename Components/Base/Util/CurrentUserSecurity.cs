/*
 * Decides whether the current Windows user holds all the requested file system rights on a file or
 * directory by evaluating its access rules. HasDirAccess and HasFileAccess read the access control
 * list, and any failure while reading it counts as no access. Evaluation keeps only the rules for
 * the user's own SID or for a group the user belongs to. An explicit deny overrides everything,
 * and an explicit allow overrides an inherited deny. An inherited allow grants access only when no
 * matching deny exists.
 */
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Components.Base.Util
{
    public static class CurrentUserSecurity
    {
        public static bool HasDirAccess(string path, FileSystemRights rights)
        {
            try
            {
                return HasAccess(new DirectoryInfo(path).GetAccessControl(), rights);
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        public static bool HasFileAccess(string path, FileSystemRights rights)
        {
            try
            {
                return HasAccess(new FileInfo(path).GetAccessControl(), rights);
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        private static bool HasAccess(FileSystemSecurity security, FileSystemRights rights)
        {
            return HasAccess(security.GetAccessRules(true, true, typeof(SecurityIdentifier)), rights);
        }

        private static bool HasAccess(AuthorizationRuleCollection acl, FileSystemRights rights)
        {

            var rules = new System.Collections.Generic.List<FileSystemAccessRule>();
            System.Func<AccessControlType, System.Collections.Generic.List<FileSystemAccessRule>> RulesByType = (type) =>
            {
                return rules.FindAll(rule =>
                {
                    // A rule matches only if it carries every requested bit, not just some of
                    // them.
                    return rule.AccessControlType.Equals(type) && ((rule.FileSystemRights & rights) == (rights));
                });
            };

            var user = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(user);
            for (int i = 0; i < acl.Count; ++i)
            {
                rules.Add(acl[i] as FileSystemAccessRule);
            }
            rules.RemoveAll(rule =>
            {
                var sid = rule.IdentityReference as SecurityIdentifier;
                return !(user.User.Equals(rule.IdentityReference) || principal.IsInRole(sid));
            });
            bool hasDeny = false;
            var denys = RulesByType(AccessControlType.Deny);
            if (denys.Any(rule => !rule.IsInherited))
            {
                return false;
            }

            hasDeny = denys.Count > 0;
            var allows = RulesByType(AccessControlType.Allow);
            if (allows.Any(rule => !rule.IsInherited))
            {
                return true;
            }
            // Example: one inherited deny and one inherited allow, both for a group of the user,
            // give false.
            return allows.Count > 0 && !hasDeny;
        }
    }
}
