// Stand-in for Mono.Android's Android.App and Android.Content, Android.OS: the members the app calls.
namespace Android.Content
{
    public class Context
    {
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }
    }
}
