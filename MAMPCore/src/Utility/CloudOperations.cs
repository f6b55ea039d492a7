/*
 * Gets a Dropbox access token for the app and holds a few Dropbox test helpers. Login takes the
 * token from CloudSettings first. If that is empty, it reads an encrypted token from a file and
 * keeps it if VerifyDropBoxAccount accepts it. Otherwise it runs a browser login: it starts an
 * HttpListener on LoopbackHost and opens the authorize URL. HandleOAuth2Redirect then serves a
 * page, and HandleJSRedirect parses the token and checks the state. The new token is stored in
 * both CloudSettings and the encrypted file. The other methods long-poll a folder for changes,
 * print account details and delete a path, using a client the caller supplies.
 */
using Dropbox.Api;
using Dropbox.Api.Files;
using Dropbox.Api.Users;
using Dropbox.Api.Team;
using MAMPCore.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading.Tasks;

namespace MAMPCore.Utility
{
    public partial class CloudOperations
    {
        private async Task ListenerAsync(DropboxClient client)
        {
            // Builds the folder path "/DotNetApi/Help" to watch.
            string path = String.Concat("/", "DotNetApi", "/", "Help");

            Console.WriteLine("Listening on folder...");
            var list = await ListFolderChanges(client, path);
            Console.WriteLine(list.Entries.Count.ToString());
            DateTime start = DateTime.Now;
            // Long-polls with the cursor from the folder listing and a 30 second timeout. The call
            // returns when the folder changes or the timeout ends, so the measured seconds show
            // which of the two happened.
            var listpolling = await client.Files.ListFolderLongpollAsync(list.Cursor, 30);

            DateTime end = DateTime.Now;
            TimeSpan difference = end - start;
            double Totalseconds = difference.TotalSeconds;
            bool test = listpolling.Changes;
            Console.WriteLine("Changes are: " + test.ToString());
            Console.WriteLine("TotalSeconds: " + Totalseconds.ToString());
            return;
        }
        private async Task tests(DropboxTeamClient client)
        {
            var members = await client.Team.MembersListAsync(1000);
            // Asks for at most 1000 members. FirstOrDefault gives null on an empty team, and then
            // the user tests are skipped.
            TeamMemberInfo firstMember = members.Members.FirstOrDefault();
            if (firstMember != null)
            {
                // Builds a client that acts as that member, so the user-level calls in
                // RunUserTests run against the member's account.
                var client_member = client.AsMember(firstMember.Profile.TeamMemberId);
                await RunUserTests(client_member);
            }
        }
        public async Task<string> Login()
        {
            // A token already in the settings wins, and the file is only read when the settings
            // token is null or empty.
            string cloudtoken = CloudSettings.AccessToken;
            string pathtofile = Settings.Settings.GetBaseMampPath() + Constants.servicestokendropbox;
            if(String.IsNullOrEmpty(cloudtoken) && FileManager.FileExists(pathtofile))
            {
                //get the value from the file
                string enctoken = FileManager.LoadTextFromFile(pathtofile);
                // If verification fails, cloudtoken stays empty and control falls through to the
                // interactive browser login below.
                string decrtoken = UtilityHelper.DecryptString(enctoken);
                //check if token is valid
                var result = await VerifyDropBoxAccount(decrtoken);
                if (result)
                {
                    //set default CloudToken
                    cloudtoken = decrtoken;
                }
            }
            if (String.IsNullOrEmpty(cloudtoken))
            {
                // The interactive login runs only with elevation. Without it, the restartAsAdmin
                // callback is invoked if one is set, and the method throws in every case.
                bool isadmin = IsUserAdministrator();
                log.Add2Log("I", String.Format("IsAdmin: {0}", isadmin.ToString()));
                //check the windows identity and see if this is run with admin rights
                if (!isadmin)
                {
                    if (restartAsAdmin != null)
                    {

                        restartAsAdmin();

                    }
                    else
                    {
                        log.Add2Log("E", String.Format("Restart as administrator is null?"));
                    }
                    log.Add2Log("I", String.Format("Need to start as administrator to login!"));
                    throw new Exception("Need to start as administrator to login!");
                }
                Debug.WriteLine(String.Format("Waiting for credentials."));
                // Carries either the token and uid or a cancellation. A cancelled task makes the
                // await in the try block throw, so that path ends with a null token.
                var tcs = new TaskCompletionSource<Tuple<string, string>>();
                Debug.WriteLine(String.Format("Waiting for credentials."));
                // Random 32-hex-digit state. It is sent with the authorize request and must come
                // back unchanged in the parsed response.
                string state = Guid.NewGuid().ToString("N");
                // Token response type: Dropbox returns the access token in the URL fragment, which
                // the browser does not send to the listener. That is why a second request, handled
                // by HandleJSRedirect, is needed.
                var authorizeUri = DropboxOAuth2Helper.GetAuthorizeUri(OAuthResponseType.Token, "YOUR_DROPBOX_APP_KEY", RedirectUri, state);

                log.Add2Log("I", "Starting listener for Dropbox callback.");
                log.Add2Log("I", "Loopback host: http://127.0.0.1:29785/");
                // Stops a listener left from an earlier login before a new one takes the field, so
                // the prefix can be registered again.
                if (http != null)
                {
                    if (http.IsListening)
                    {
                        http.Stop();
                    }
                }
                log.Add2Log("I", "Start method on Loopback host...");
                http = new HttpListener();
                http.Prefixes.Add(LoopbackHost);
                http.Start();
                log.Add2Log("I", "Starting browser to login.");
                FileManager.ShellStart(new ProcessStartInfo(authorizeUri.ToString()) { UseShellExecute = true });
                // The order matters: first the redirect request is answered with the login page,
                // then the listener waits for the follow-up request carrying the fragment.
                await HandleOAuth2Redirect(http);
                OAuth2Response result = await HandleJSRedirect(http);
                if (result.State != state)
                {
                    // The state in the response doesn't match the state in the request.
                    log.Add2Log("E", "Dropbox login state was canceled.");
                    // A state mismatch cancels the task instead of accepting the token.
                    tcs.TrySetCanceled();
                }
                else
                {
                    tcs.TrySetResult(Tuple.Create(result.AccessToken, result.Uid));
                }
                log.Add2Log("I", "Stopping http listner for Dropbox account.");
                // Both requests have been answered, so the listener is no longer needed.
                http.Stop();
                try
                {
                    Tuple<string, string> loginResult = await tcs.Task;
                    Console.WriteLine("and back...");
                    cloudtoken = loginResult.Item1;
                    var uid = loginResult.Item2;
                    Console.WriteLine("Uid: {0}", uid);
                    // The uid is kept next to the token because later path handling uses it.
                    CloudSettings.AccessToken = cloudtoken; //this will be saved when it runs
                    CloudSettings.Uid = uid; //save uid - needed for paths later on
                    CloudSettings.Save();
                    // The encrypted copy is what the file branch at the top of Login decrypts and
                    // verifies on a later run when the settings token is empty.
                    string enctoken = UtilityHelper.EncryptString(cloudtoken);
                    bool savesuccess = FileManager.SaveTextToFile(pathtofile, enctoken);
                    if (!savesuccess){log.Add2Log("E", "There was an error in saving cloud token data.");}
                }
                catch (Exception exLogin)
                {
                    // Unwraps one level of inner exception so the logged message is the underlying
                    // cause.
                    exLogin = exLogin.InnerException ?? exLogin;
                    Console.WriteLine("Error: {0}", exLogin.Message);
                    log.Add2Log("E", String.Format("Dropbox login error !!!"));
                    log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(exLogin).ToString());
                    cloudtoken = null;
                }
            }
            // Returns the settings token, the verified file token, the new login token, or null if
            // the browser login failed.
            return cloudtoken;
        }
        private async Task HandleOAuth2Redirect(HttpListener http)
        {
            // Requests to any other path are skipped and left unanswered until the RedirectUri
            // request arrives.
            var context = await http.GetContextAsync();

            // We only care about request to RedirectUri endpoint.
            while (context.Request.Url.AbsolutePath != RedirectUri.AbsolutePath)
            {
                context = await http.GetContextAsync();
            }

            log.Add2Log("I", "Writing response to redirect browser.");
            context.Response.ContentType = "text/html";

            string loginPagePath = Settings.Settings.GetBaseMampPath() + Constants.servicesindexCloudLogin;
            log.Add2Log("I", "Path to cloud login file: " + loginPagePath);
            // A missing page is only logged; File.OpenRead below then throws.
            if (!FileManager.FileExists(loginPagePath))
            {
                log.Add2Log("E", "Cloud login file does not exist!");
            }
            using (var fileStream = File.OpenRead(FileManager.LocalPath(loginPagePath)))
            {
                fileStream.CopyTo(context.Response.OutputStream);
            }
            log.Add2Log("I", "Finished writing response to redirect browser.");
            // Closing the output stream sends the page and ends the response.
            context.Response.OutputStream.Close();
        }
        private async Task<OAuth2Response> HandleJSRedirect(HttpListener http)
        {
            var context = await http.GetContextAsync();
            log.Add2Log("I", "Using JSRedirectUri to redirect response.");
            // We only care about request to JSRedirectUri endpoint.
            while (context.Request.Url.AbsolutePath != JSRedirectUri.AbsolutePath)
            {
                context = await http.GetContextAsync();
            }

            // The served page is expected to call JSRedirectUri with the full browser URL,
            // fragment included, in the url_with_fragment query value.
            var redirectUri = new Uri(context.Request.QueryString["url_with_fragment"]);
            var strRedi = redirectUri.ToString();
            // GetLeftPart up to the query leaves out the fragment, so the token itself is not
            // written to the log.
            log.Add2Log("I", "Response data: " + redirectUri.GetLeftPart(UriPartial.Query));
            // The check is a plain substring test on the whole URL, so any occurrence of "error"
            // sends the failed page.
            if(strRedi.Contains("error") || strRedi.Contains("error_description"))
            {
                log.Add2Log("I", "User has disabled logging to Dropbox.");
                context.Response.ContentType = "text/html";

                string failedPagePath = Settings.Settings.GetBaseMampPath() + Constants.servicesindexCloudLoginFailed;
                log.Add2Log("I", "Path to cloud finished file: " + failedPagePath);
                if (!FileManager.FileExists(failedPagePath))
                {
                    log.Add2Log("E", "Cloud finished file does not exist!");
                }
                using (var fileStream = File.OpenRead(FileManager.LocalPath(failedPagePath)))
                {
                    fileStream.CopyTo(context.Response.OutputStream);
                }
                log.Add2Log("I", "Finished writing finished response to browser.");
                context.Response.OutputStream.Close();
                // Throws after the failed page is written, so the browser gets a reply before
                // Login sees the error.
                throw new Exception("User has disabled logging to Doprbox.");
            }
            log.Add2Log("I", "Parsing token fragment.");
            // Reads the access token, uid and state out of the URL fragment; Login compares the
            // state afterwards.
            OAuth2Response result = DropboxOAuth2Helper.ParseTokenFragment(redirectUri);

            context.Response.ContentType = "text/html";

            string finishedPagePath = Settings.Settings.GetBaseMampPath() + Constants.servicesindexCloudFinished;
            log.Add2Log("I", "Path to cloud finished file: " + finishedPagePath);
            if (!FileManager.FileExists(finishedPagePath))
            {
                log.Add2Log("E", "Cloud finished file does not exist!");
            }
            using (var fileStream = File.OpenRead(FileManager.LocalPath(finishedPagePath)))
            {
                fileStream.CopyTo(context.Response.OutputStream);
            }
            log.Add2Log("I", "Finished writing finished response to browser.");
            context.Response.OutputStream.Close();
            return result;
        }
        public async Task RunUserTests(DropboxClient client)
        {
            //// Example: Getting metadata for an account
            var account = await client.Users.GetCurrentAccountAsync();
            // Only the account id goes to the log; the other fields go to debug output.
            log.Add2Log("I", String.Format("Account id: {0}", account.AccountId));
            Debug.WriteLine("Account id    : {0}", account.AccountId);
            Debug.WriteLine("Country       : {0}", account.Country);
            Debug.WriteLine("Email         : {0}", account.Email);
            Debug.WriteLine("Is paired     : {0}", account.IsPaired ? "Yes" : "No");
            Debug.WriteLine("Locale        : {0}", account.Locale);
            Debug.WriteLine("Name");
            Debug.WriteLine("  Display  : {0}", account.Name.DisplayName);
            Debug.WriteLine("  Familiar : {0}", account.Name.FamiliarName);
            Debug.WriteLine("  Given    : {0}", account.Name.GivenName);
            Debug.WriteLine("  Surname  : {0}", account.Name.Surname);
            Debug.WriteLine("Referral link : {0}", account.ReferralLink);
            // Team is null for accounts that do not belong to a team.
            if (account.Team != null)
            {
                Debug.WriteLine("Team");
                Debug.WriteLine("  Id   : {0}", account.Team.Id);
                Debug.WriteLine("  Name : {0}", account.Team.Name);
            }
            else
            {
                Debug.WriteLine("Team - None");
            }
        }
        public async Task<bool> Delete(DropboxClient client, string path)
        {
            Console.WriteLine("Deleting...");
            // Errors from the delete call propagate, so true is returned only after the delete
            // succeeds.
            var result = await client.Files.DeleteV2Async(path, null);
            Console.WriteLine("Deleted {0} metadata:", result.Metadata.PathDisplay);
            // Prints the deleted entry's metadata with a two-space indent.
            DumpMetadata(result.Metadata, "  ");
            return true;
        }
    }
}
