using Xunit;

namespace StormQ2.Tests
{
    /// <summary>Tests that set the static SQ2.UserProject run one at a time.</summary>
    [CollectionDefinition("UserProject", DisableParallelization = true)]
    public class UserProjectCollection
    {
    }
}
