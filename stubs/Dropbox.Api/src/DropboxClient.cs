// Stand-in for Dropbox.Api.DropboxClient, DropboxClientConfig and DropboxTeamClient: clients over the local folder of LocalStore.
using System;
using System.Net.Http;
using Dropbox.Api.Files.Routes;
using Dropbox.Api.Team.Routes;
using Dropbox.Api.Users.Routes;

namespace Dropbox.Api
{
    /// <summary>
    /// A user's client. Any token opens the files of the one local account (see LocalStore); the
    /// account check (Users) accepts only the tokens that the sign-in gave.
    /// </summary>
    public class DropboxClient : IDisposable
    {
        public DropboxClient(string oauth2AccessToken) : this(oauth2AccessToken, new DropboxClientConfig())
        {
        }

        public DropboxClient(string oauth2AccessToken, DropboxClientConfig config)
        {
            if (string.IsNullOrEmpty(oauth2AccessToken)) throw new ArgumentNullException("oauth2AccessToken");
            Files = new FilesUserRoutes();
            Users = new UsersUserRoutes(oauth2AccessToken);
        }

        public FilesUserRoutes Files { get; private set; }

        public UsersUserRoutes Users { get; private set; }

        public void Dispose()
        {
        }
    }

    /// <summary>Client settings; the stand-in sends no requests, so they are only kept.</summary>
    public sealed class DropboxClientConfig
    {
        public DropboxClientConfig()
        {
        }

        public DropboxClientConfig(string userAgent)
        {
            UserAgent = userAgent;
        }

        public string UserAgent { get; set; }

        public HttpClient HttpClient { get; set; }
    }

    /// <summary>A team's client. The local account belongs to no team: the team has no members.</summary>
    public sealed class DropboxTeamClient : IDisposable
    {
        private readonly string token;

        public DropboxTeamClient(string oauth2AccessToken) : this(oauth2AccessToken, new DropboxClientConfig())
        {
        }

        public DropboxTeamClient(string oauth2AccessToken, DropboxClientConfig config)
        {
            if (string.IsNullOrEmpty(oauth2AccessToken)) throw new ArgumentNullException("oauth2AccessToken");
            token = oauth2AccessToken;
            Team = new TeamTeamRoutes();
        }

        public TeamTeamRoutes Team { get; private set; }

        public DropboxClient AsMember(string memberId)
        {
            return new DropboxClient(token);
        }

        public void Dispose()
        {
        }
    }
}
