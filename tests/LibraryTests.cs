using System.Windows.Forms;
using App.TypeNames;
using ConcurrentCaching;
using NumericInput;
using ProcessRunner;

namespace BackEnd.Tests;

public class LibraryTests
{
    [Fact]
    public void TypeNamesFromBothHalves()
    {
        Assert.Equal("int", typeof(int).GetKeywordAliasName());
        Assert.Equal("int", typeof(int).MakeByRefType().ToAliasedName());
        Assert.Equal("object", typeof(object).ToAliasedName());
        Assert.Equal("System.Collections.Generic.Dictionary<System.String, System.Int32>", typeof(Dictionary<string, int>).GetCSharpTypeName());
        // An array or by-ref type of a generic one keeps its arguments and rank, and a type nested
        // in a generic one keeps its own name.
        Assert.Equal("System.Collections.Generic.List<System.Int32>[,]", typeof(List<int>[,]).GetCSharpTypeName());
        Assert.Equal("System.Collections.Generic.List<System.Int32>[]", typeof(List<int>[]).MakeByRefType().GetCSharpTypeName());
        Assert.Equal("System.Collections.Generic.Dictionary<System.String, System.Int32>.KeyCollection", typeof(Dictionary<string, int>.KeyCollection).GetCSharpTypeName());
        Assert.Equal("Dictionary<System.String, List<System.Int32>>", typeof(Dictionary<string, List<int>>).ToReadableName());
        // A class nested in a generic one is generic by its outer class only: its name has no tick.
        Assert.Equal(typeof(Outer<int>.Inner).FullName, typeof(Outer<int>.Inner).ToReadableName());
        // The type's own last dot, not one inside its argument list.
        Assert.StartsWith("List`1[[System.Int32, mscorlib", typeof(List<int>).ToUnqualifiedName());
        Assert.Equal("Int32[]", typeof(int[]).ToUnqualifiedName());
        TypeNameExtensions.DescribeReturnType(typeof(LibraryTests).GetMethod(nameof(AsyncText)), out bool isStatic, out Type returnType, out bool isAsync, out Type resultType);
        Assert.Equal((true, typeof(Task<string>), true, typeof(string)), (isStatic, returnType, isAsync, resultType));
    }

    public static async Task<string> AsyncText() => await Task.FromResult("");

    class Outer<T> { public class Inner { } }

    [Fact]
    public async Task LinkedMapWalksWhileItemsAreRemoved()
    {
        var map = new LinkedConcurrentMap<int, string>();
        for (int i = 1; i <= 5; i++) map.AddOrReplace(i, "v" + i);
        Assert.Equal("v3", map.Get(3));
        // A present key gets the new value and gives back the old one.
        Assert.Equal("v3", map.AddOrReplace(3, "again"));
        Assert.Equal("again", map.Get(3));
        var seen = new List<int>();
        // Removing the current item and the next one still walks on to the rest.
        Assert.True(map.ForEach((key, value) => { seen.Add(key); if (key == 2) { map.Remove(2); map.Remove(3); } }));
        Assert.Equal(new[] { 1, 2, 4, 5 }, seen);
        seen.Clear();
        Assert.True(await map.ForEachAsync(async (key, value) => { seen.Add(key); map.Remove(key); await Task.Yield(); }));
        Assert.Equal(new[] { 1, 4, 5 }, seen);
        Assert.Equal(0, map.Count);
        map.AddOrReplace(7, "v7");
        map.Clear();
        Assert.Equal((0, (string)null), map.First);
        Assert.Null(map.Get(7));
    }

    [Fact]
    public void ShellRunnerReturnsOutputAndThrowsOnErrorText()
    {
        Assert.Equal("hi\n", ShellRunner.RunProcess("/bin/sh", "-c \"echo hi\"", true));
        var error = Assert.Throws<Exception>(() => ShellRunner.RunProcess("/bin/sh", "-c \"echo bad >&2\"", true));
        Assert.Equal("bad\n", error.Message);
        // Output past a pipe's 64 KiB comes back whole.
        Assert.Equal(100000, ShellRunner.RunProcess("/bin/sh", "-c \"printf %0100000d 0\"", true).Length);
        // So does error text past 64 KiB while the output is still being read.
        var run = Task.Run(() => Assert.Throws<Exception>(() => ShellRunner.RunProcess("/bin/sh", "-c \"printf %0100000d 0 >&2; echo hi\"", true)));
        Assert.True(run.Wait(30000));
        Assert.Equal(100000, run.Result.Message.Length);
    }

    class Box : NumericTextBox
    {
        public bool Rejects(char key)
        {
            var e = new KeyPressEventArgs(key);
            OnKeyPress(e);
            return e.Handled;
        }
    }

    [Fact]
    public void NumericTextBoxRejectsKeysAndParses()
    {
        using var box = new Box();
        Assert.False(box.Rejects('7'));
        Assert.False(box.Rejects('\b'));
        Assert.True(box.Rejects('a'));
        Assert.True(box.Rejects('.'));
        box.SetAllowDecimal(true);
        Assert.False(box.Rejects('.'));
        box.Text = " 12.5 ";
        Assert.Equal(12.5, box.DoubleValue());
        box.Text = "42.";
        Assert.Equal(42L, box.LongValue());
        box.Text = "";
        Assert.Equal(0.0, box.DoubleValue());
        // A lone point is no number either; a leading one starts the fraction.
        box.Text = ".";
        Assert.Equal((0.0, 0L), (box.DoubleValue(), box.LongValue()));
        box.Text = ".5";
        Assert.Equal(0.5, box.DoubleValue());
    }
}
