// Stand-in for Dropbox.Api.Users (client.Users.GetCurrentAccountAsync, FullAccount, Name, FullTeam): the local account is the current system user.
using System;
using System.Threading.Tasks;

namespace Dropbox.Api.Users.Routes
{
    public class UsersUserRoutes
    {
        private readonly string token;

        internal UsersUserRoutes(string token)
        {
            this.token = token;
        }

        /// <summary>
        /// The account of the local folder: named after the system user, in no team. A token that the
        /// sign-in (DropboxOAuth2Helper.GetAuthorizeUri) did not give is refused, as an invalid token is.
        /// </summary>
        public Task<FullAccount> GetCurrentAccountAsync()
        {
            return Task.Run(() =>
            {
                if (!LocalStore.IsIssued(token))
                    throw new DropboxException("invalid_access_token/");
                string user = Environment.UserName;
                // Built from the system user name: the email is that name at localhost, country
                // and team are null, and surname is empty.
                return new FullAccount(LocalStore.AccountId, new Name(user, user, user, string.Empty),
                    user + "@localhost", null, "en", string.Empty, false, null);
            });
        }
    }
}

namespace Dropbox.Api.Users
{
    public class FullAccount
    {
        public FullAccount(string accountId, Name name, string email, string country, string locale, string referralLink, bool isPaired, FullTeam team)
        {
            AccountId = accountId;
            Name = name;
            Email = email;
            Country = country;
            Locale = locale;
            ReferralLink = referralLink;
            IsPaired = isPaired;
            Team = team;
        }

        public string AccountId { get; private set; }

        public Name Name { get; private set; }

        public string Email { get; private set; }

        public string Country { get; private set; }

        public string Locale { get; private set; }

        public string ReferralLink { get; private set; }

        public bool IsPaired { get; private set; }

        public FullTeam Team { get; private set; }
    }

    public class Name
    {
        public Name(string givenName, string familiarName, string displayName, string surname)
        {
            GivenName = givenName;
            FamiliarName = familiarName;
            DisplayName = displayName;
            Surname = surname;
        }

        public string GivenName { get; private set; }

        public string Surname { get; private set; }

        public string FamiliarName { get; private set; }

        public string DisplayName { get; private set; }
    }

    public class FullTeam
    {
        public FullTeam(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }
    }
}
