/*
 * Tests for the Java bridge wrappers. A result callback must turn the pointer of an
 * AndroidJavaObject into its result type, either through a constructor that takes the pointer or
 * by reading the type's fields from the memory it points at. A games API method must either name
 * its Java class with the client as its one argument or, when given a pointer, wrap it with no
 * class.
 */
using System;
using System.Runtime.InteropServices;
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games;
using UnityEngine;
using Xunit;

public class JavaBridgeTests
{
    public class PointerResult : Result
    {
        public readonly IntPtr pointer;
        public PointerResult(IntPtr pointer) { this.pointer = pointer; }
    }

    /// <summary>
    /// Sequential layout fixes the field order, so StructureToPtr writes statusCode and then value
    /// into the memory the callback is expected to read back.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class FieldsResult : Result
    {
        public int statusCode;
        public long value;
    }

    class Callback<R> : ResultCallbackProxy<R> where R : Result
    {
        public R received;
        public override void OnResult(R result) => received = result;
    }

    [Fact]
    public void OnResultBuildsTheResultFromThePointer()
    {
        var byPointer = new Callback<PointerResult>();
        byPointer.onResult(new AndroidJavaObject(new IntPtr(1234)));
        Assert.Equal(new IntPtr(1234), byPointer.received.pointer);

        IntPtr memory = Marshal.AllocHGlobal(Marshal.SizeOf<FieldsResult>());
        try
        {
            Marshal.StructureToPtr(new FieldsResult { statusCode = 7, value = 99 }, memory, false);
            var byFields = new Callback<FieldsResult>();
            byFields.onResult(new AndroidJavaObject(memory));
            Assert.Equal(7, byFields.received.statusCode);
            Assert.Equal(99, byFields.received.value);
            Assert.Equal("com/google/android/gms/common/api/ResultCallback", byFields.javaInterface);
        }
        finally
        {
            Marshal.FreeHGlobal(memory);
        }
    }

    [Fact]
    public void GamesApiMethodCreatesItsJavaClassOrWrapsAPointer()
    {
        var client = new GoogleApiClient(new IntPtr(5));
        var created = new Games_BaseGamesApiMethodImpl<FieldsResult>(client);
        Assert.Equal("com/google/android/gms/games/Games$BaseGamesApiMethodImpl", created.JavaClass);
        Assert.Same(client, Assert.Single(created.Arguments));

        var wrapped = new Games_BaseGamesApiMethodImpl<FieldsResult>(new IntPtr(42));
        Assert.Equal(new IntPtr(42), wrapped.RawObject);
        Assert.Null(wrapped.JavaClass);
    }
}
