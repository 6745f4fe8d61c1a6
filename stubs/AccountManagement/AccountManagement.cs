// Stand-in for System.DirectoryServices.AccountManagement, which Mono does not ship: the Windows account
// store is a host this machine lacks. Only the members the Helpers library and its callers use are here.
// A context type keeps its groups in memory for the life of the process; Save gives a new group its SID.
namespace System.DirectoryServices.AccountManagement
{
    using System.Collections.Generic;
    using System.Security.Principal;

    public enum ContextType
    {
        Machine,
        Domain,
        ApplicationDirectory
    }

    public enum IdentityType
    {
        SamAccountName,
        Name,
        UserPrincipalName,
        DistinguishedName,
        Sid,
        Guid
    }

    public class PrincipalContext
    {
        private readonly ContextType _contextType;

        public PrincipalContext(ContextType contextType)
        {
            _contextType = contextType;
        }

        public ContextType ContextType
        {
            get { return _contextType; }
        }
    }

    public class GroupPrincipal
    {
        private static readonly Dictionary<ContextType, List<GroupPrincipal>> SavedGroups = new Dictionary<ContextType, List<GroupPrincipal>>();
        private static int _lastRelativeId = 1000;

        private readonly PrincipalContext _context;

        public GroupPrincipal(PrincipalContext context, string samAccountName)
        {
            if (context == null) throw new ArgumentNullException("context");
            _context = context;
            Name = samAccountName;
        }

        public string Name { get; set; }

        public SecurityIdentifier Sid { get; private set; }

        /// <summary>
        /// Only Name and Sid lookups work in this stub, and other identity types throw
        /// NotSupportedException; the library accepts every IdentityType.
        /// </summary>
        public static GroupPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            if (context == null) throw new ArgumentNullException("context");
            if (identityType != IdentityType.Name && identityType != IdentityType.Sid) throw new NotSupportedException("The stand-in finds groups by Name or Sid only.");

            lock (SavedGroups)
            {
                List<GroupPrincipal> groups;
                if (!SavedGroups.TryGetValue(context.ContextType, out groups)) return null;

                return groups.Find(group => String.Equals(identityType == IdentityType.Sid ? group.Sid.Value : group.Name, identityValue, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// This stub keeps saved groups in process memory and makes up the SID, and once saved,
        /// later Save calls ignore changes such as a new Name; the library writes to the account
        /// store.
        /// </summary>
        public void Save()
        {
            if (String.IsNullOrEmpty(Name)) throw new InvalidOperationException("A group needs a name to be saved.");

            lock (SavedGroups)
            {
                if (Sid != null) return;
                if (FindByIdentity(_context, IdentityType.Name, Name) != null) throw new InvalidOperationException("The group '" + Name + "' already exists.");

                List<GroupPrincipal> groups;
                if (!SavedGroups.TryGetValue(_context.ContextType, out groups))
                {
                    groups = new List<GroupPrincipal>();
                    SavedGroups.Add(_context.ContextType, groups);
                }
                Sid = new SecurityIdentifier("S-1-5-21-1000-2000-3000-" + ++_lastRelativeId);
                groups.Add(this);
            }
        }
    }
}
