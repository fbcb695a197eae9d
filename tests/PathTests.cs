using System.IO;
using PathHelpers;
using PathUtilities;

namespace BackEnd.Tests;

public class PathTests
{
    static readonly char S = Path.DirectorySeparatorChar;

    [Fact]
    public void ResolvePathKeepsFileNameUnderTheLevels()
    {
        Assert.Equal($".{S}logs{S}a.txt", PathUtility.ResolveFrom($"{S}x{S}a.txt", "./logs"));
        // Each count past 1 climbs one level of dirLevels.
        Assert.Equal($".{S}a{S}a.txt", PathUtility.ResolvePath("a.txt", "./a/b", 2));
        Assert.Throws<Exception>(() => PathUtility.ResolvePath("a.txt", "logs", 1));
        // A trailing separator neither makes two folders equal nor one folder two.
        Assert.False(PathUtility.PathEquals("/tmp/a/", "/tmp/b/"));
        Assert.True(PathUtility.PathEquals("/tmp/x", "/tmp/x/"));
        Assert.Equal("..\\..\\d\\", PathUtility.GetRelativePath("a/b/c", "a/d"));
        // The parent and ancestors of an absolute or a nested path are taken from its own folders.
        Assert.Equal($"{S}tmp{S}a{S}f.txt", PathUtility.ResolveParent($"{S}tmp{S}a{S}f.txt"));
        Assert.Equal($"{S}tmp{S}f.txt", PathUtility.ResolveAncestor($"{S}tmp{S}a{S}f.txt", 2));
        Assert.Equal($".{S}a{S}b{S}f.txt", PathUtility.ResolveParent($"a{S}b{S}f.txt"));
    }

    [Fact]
    public void ResolveFromFindsTheFileDepthLevelsDown()
    {
        string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        string deep = Path.Combine(root, "a", "b");
        Directory.CreateDirectory(deep);
        Directory.CreateDirectory(Path.Combine(root, "c"));
        try
        {
            File.WriteAllText(Path.Combine(deep, "x.txt"), "");
            Assert.Null(PathResolver.ResolveFrom("x.txt", root, 1));
            Assert.Equal(Path.Combine(deep, "x.txt"), PathResolver.ResolveFrom("/elsewhere/x.txt", root, 2));
            Assert.Equal(Path.Combine(deep, "y.txt"), PathResolver.ResolveFrom("y.txt", deep, 1));
            // Only one '*' is allowed in a wildcard.
            Assert.Throws<Exception>(() => PathResolver.NormalizeWildcard("a*b*.txt"));
            // Climbing out of an absolute base path keeps it absolute.
            Assert.Equal(Path.Combine(root, "c", "x.txt"), PathResolver.ResolveInSearchPath(deep, Path.Combine("..", "..", "c", "x.txt")));
        }
        finally { Directory.Delete(root, true); }
    }
}
