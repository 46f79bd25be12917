/*
 * Result of a login, exposing the access token it returned.
 */
namespace Facebook.Unity {
    public interface ILoginResult : IResult {
        AccessToken AccessToken {
            get;
        }
    }
}
