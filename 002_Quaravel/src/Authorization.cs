using System;
using UnityEngine;

namespace Quaravel
{
    /// <summary>
    /// Possible results that clients can expect from authorization.
    /// </summary>
    public enum AuthorizationResult
    {
        /// <summary>
        /// Denied and Error are separate, so clients can tell a refusal from a failure.
        /// </summary>
        Denied,
        Granted,
        ClientNotInstalled,
		Error,
    }

    /// <summary>
    /// Options to authorize the app with the Quaravel App.
    /// </summary>
    [Flags]
    public enum AuthorizeOptions
    {
        /// <summary>
        /// No options.
        /// </summary>
        None = 0,
        /// <summary>
        /// Request a simple signup username and password.
        /// </summary>
        SimpleSignup = 1 << 0,
        /// <summary>
        /// Default options to authorize with.
        /// </summary>
        Default = None,
    }

    /// <summary>
    /// The low-level interface to a service that can authorize
    /// the client with the Quaravel App.
    ///
    /// Authorizing with the App or the Connect server will generate an
    /// access token. Most API calls will then be authenticated with
    /// the access token.
    ///
    /// Successful authorization is represented by an AuthorizationResult.Granted.
    /// </summary>
    public interface IAuthorizationService
    {
        /// <summary>
        /// When false, the service can send the user to the store with OpenAppStore.
        /// </summary>
        bool IsClientInstalled {get; }

        void OpenAppStore();

        /// <summary>
        /// Launch authorization.
        /// This maybe a number of things:
        ///  - App authorization: check authorization status of the user.
        ///     If the user is not authorized, they will be prompted.
        ///  - Web login authentication: launch the login process off
        ///    the Connect server.
        ///  - nothing, if the user is already authorized, though
        ///    renewal of the access token might be necessary.
        /// </summary>
        Async Authorize();

        /// <summary>
        /// The options are flags. Default equals None, so Default asks for no simple signup.
        /// </summary>
        Async Authorize(AuthorizeOptions pOptions);

        /// <summary>
        /// Called after Authorize. Should only be called if the
        /// AuthorizationResult is not AuthorizationResult.Granted
        /// </summary>
        bool WasCancelledByUser();

        /// <summary>
        /// Get the authorization error message.
        /// Call this only if the authorization result is not "Granted".
        /// </summary>
        string ErrorMessage { get; }

        /// <summary>
        /// If authorization is successful, Connect can query for the
        /// access token.
        /// </summary>
        AccessToken AccessToken { get; }

        /// <summary>
        /// Time allowed for authorization to finish.
        /// </summary>
        float AuthorizationTimeout { get; }

        void OpenQuaravel();
    }
}
