/*
 * Result of a group creation, exposing the new group's ID.
 */
namespace Facebook.Unity {
    public interface IGroupCreateResult : IResult {
        string GroupId {
            get;
        }
    }
}
