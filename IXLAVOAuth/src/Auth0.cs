/*
 * Runs an OAuth 2.0 device authorization flow against the server at the configured base URI and
 * returns the signed-in user's API key, organisation serial key, email and admin flag.
 * Authenticate first requests a device code and reports the user code and verification URL through
 * events. It then polls the token endpoint from a timer handler on another thread while the
 * calling thread sleeps in a loop. Once a token arrives, the handler fetches the user profile and
 * sets the shared flags that end the loop. Settings are decrypted from application settings on
 * every read of _authConfig.
 */
using IXLAVO.Auth.Models;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Timers;

namespace IXLAVO.Auth
{
    public class Auth0
    {
        /// <summary>
        /// Each event passes its text or URL as the sender argument with EventArgs.Empty, so
        /// handlers must cast sender to string to read it.
        /// </summary>
        public event EventHandler GeneratedURL;
        public event EventHandler DebugMessage;
        public event EventHandler EventLogMessage;
        public event EventHandler AuthMessage;

        /// <summary>
        /// Decodes the configuration anew on every access: the stored AuthConfig setting goes
        /// through LogEnc.Decrypt, that result is read as Base64, and the bytes are parsed as UTF-8
        /// JSON into Auth0Auth. Authenticate reads it several times per call, so each read repeats
        /// this work.
        /// </summary>
        internal Auth0Auth _authConfig
        {
            get
            {
                var decBytes = Convert.FromBase64String(LogEnc.Decrypt(Properties.Settings.Default.AuthConfig, "YOUR_AUTH_CONFIG_KEY"));
                var decryptedKey = Encoding.UTF8.GetString(decBytes);
                return JsonConvert.DeserializeObject<Auth0Auth>(decryptedKey);
            }
        }

        /// <summary>
        /// Blocks the calling thread until the flow ends. Status is true only when both the token
        /// request and the user profile request succeed; otherwise returnMessage explains the
        /// failure and the user fields are null.
        /// </summary>
        public (bool status, string returnMessage, string apiKey, string serialkey, string email, bool? is_admin) Authenticate()
        {
            UserDetail user = new UserDetail();

            string URI = _authConfig.BaseURI + "/oauth/device/code";
            RestClient client = new RestClient(URI);
            RestRequest request = new RestRequest(Method.POST);
            request.AddHeader("content-type", "application/x-www-form-urlencoded");
            // The scopes are URI-escaped so that spaces between scope names survive inside the
            // form-encoded body.
            request.AddParameter("application/x-www-form-urlencoded", "client_id=" + _authConfig.ClientID + "&scope=" + Uri.EscapeUriString(_authConfig.Scopes), ParameterType.RequestBody);
            EventLogMessage?.Invoke("Calling '" + URI + "' . . .", EventArgs.Empty);

            IRestResponse response = client.Execute(request);

            DebugMessage?.Invoke("Returned: " + response.Content, EventArgs.Empty);
            
            if (response.StatusCode == HttpStatusCode.OK)
            {
                DeviceCode deviceCode = JsonConvert.DeserializeObject<DeviceCode>(response.Content);
                AuthMessage?.Invoke("Please verify that code '" + deviceCode.user_code + "' is displayed in your browser", EventArgs.Empty);
                GeneratedURL?.Invoke(deviceCode.verification_uri_complete, EventArgs.Empty);

                // The device code reply gives the polling interval in seconds. For example, an
                // interval of 5 yields a 5000 ms timer, so the first token request goes out five
                // seconds after the URL is raised.
                using (System.Timers.Timer timer = new System.Timers.Timer(Convert.ToDouble(deviceCode.interval * 1000)))
                {
                    bool done = false;
                    bool isError = false;
                    string returnMessage = string.Empty;
                    // The handler runs on a thread-pool thread and reassigns the outer URI,
                    // client, request and response variables, so the timer fires once and the
                    // handler restarts it while polling goes on. The handler communicates with the
                    // waiting loop only through done, isError and returnMessage.
                    timer.AutoReset = false;
                    timer.Elapsed += (sender, e) =>
                    {
                        URI = _authConfig.BaseURI + "/oauth/token";
                        client = new RestClient(URI);
                        request = new RestRequest(Method.POST);
                        request.AddHeader("content-type", "application/x-www-form-urlencoded");
                        // The device_code from the first reply ties every poll to this one
                        // authorization; grant_type comes from configuration.
                        request.AddParameter("application/x-www-form-urlencoded", "grant_type=" + _authConfig.Grants + "&device_code=" + deviceCode.device_code + "&client_id=" + _authConfig.ClientID, ParameterType.RequestBody);

                        EventLogMessage?.Invoke("Calling '" + URI + "' . . .", EventArgs.Empty);
                        
                        response = client.Execute(request);
                        
                        DebugMessage?.Invoke("Returned: " + response.Content, EventArgs.Empty);

                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            timer.Stop();
                            AccessToken accessToken = JsonConvert.DeserializeObject<AccessToken>(response.Content);

                            URI = _authConfig.BaseURI + "/userinfo";
                            client = new RestClient(URI);
                            request = new RestRequest(Method.GET);
                            request.AddHeader("Authorization", "Bearer " + accessToken.access_token);

                            EventLogMessage?.Invoke("Calling '" + URI + "' . . .", EventArgs.Empty);
                            
                            response = client.Execute(request);
                            
                            DebugMessage?.Invoke("Returned: " + response.Content, EventArgs.Empty);

                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                // Removes the configured NS text from the body so that keys
                                // prefixed with it match the plain property names UserDetail
                                // declares, such as apikey and org_serialkey.
                                var stringResponse = response.Content.Replace(_authConfig.NS, "");
                                user = JsonConvert.DeserializeObject<UserDetail>(stringResponse);
                                // The API key is logged only as asterisks, or as empty when
                                // absent.
                                EventLogMessage?.Invoke($"Organisation: {user.org_serialkey}\nAPI Key: {(string.IsNullOrEmpty(user.apikey) ? "" : "****")}\nUser: {user.email}\nIs Admin: {user.is_admin}", EventArgs.Empty);

                                AuthMessage?.Invoke("Success!", EventArgs.Empty);
                            }
                            else
                            {
                                isError = true;
                                // Prefers the client-side error text, such as a connection
                                // failure, and falls back to the server's response body when there
                                // is none.
                                returnMessage = string.IsNullOrEmpty(response.ErrorMessage) ? response.Content : response.ErrorMessage;
                            }

                            // Set after user, isError and returnMessage are assigned, because the
                            // waiting loop reads them as soon as it sees done.
                            done = true;
                        }
                        else
                        {
                            // A 403 carrying any error other than the three handled below, such as
                            // a pending authorisation, restarts the timer so polling continues.
                            if (response.StatusCode == HttpStatusCode.Forbidden)
                            {
                                AccessTokenError tokenError = JsonConvert.DeserializeObject<AccessTokenError>(response.Content);
                                // The three named errors end polling with a message for the
                                // caller.
                                switch (tokenError.error)
                                {
                                    case "expired_token":
                                        timer.Stop();
                                        isError = true;
                                        returnMessage = "Token has expired. Please re-authenticate.";
                                        AuthMessage?.Invoke("Token has expired. Please re-authenticate.", EventArgs.Empty);
                                        break;
                                    case "invalid_grant":
                                        timer.Stop();
                                        isError = true;
                                        returnMessage = "Invalid or expired token. Please re-authenticate.";
                                        AuthMessage?.Invoke("Invalid or expired token. Please re-authenticate.", EventArgs.Empty); break;
                                    case "access_denied":
                                        timer.Stop();
                                        isError = true;
                                        returnMessage = "Access denied. Please re-authenticate.";
                                        AuthMessage?.Invoke("Access denied. Please re-authenticate.", EventArgs.Empty);
                                        break;
                                    default:
                                        timer.Start();
                                        break;
                                }
                                // Only the terminal cases set done; the default case leaves it
                                // false, so the loop keeps waiting for the restarted timer.
                                if (isError)
                                    done = true;
                            }
                            else
                            {
                                // Any status other than 200 or 403 ends the flow, and because the
                                // timer is not restarted, no further polls fire.
                                isError = true;
                                returnMessage = string.IsNullOrEmpty(response.ErrorMessage) ? response.Content : response.ErrorMessage;
                                done = true;
                            }
                        }
                    };
                    timer.Start();
                    // The loop checks done once a second, so Authenticate may return up to a
                    // second after the handler finishes.
                    while (!done)
                    {
                        Thread.Sleep(1000);
                    }
                    if (isError)
                    {
                        return (false, returnMessage, null, null, null, null);
                    }
                }

                // Reached only when the handler set done without an error, which happens only
                // after the userinfo call succeeded and filled user.
                return (true, null, user.apikey, user.org_serialkey, user.email, user.is_admin);
            }
            else
            {
                // The device code request did not return 200, so no timer starts and the client's
                // error text is returned.
                return (false, response.ErrorMessage, null, null, null, null);
            }
        }
    }
}
