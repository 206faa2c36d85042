using System.Collections;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example host as the program does. Unity starts each play with empty statics, so Messager's registry is
// emptied first: otherwise the scenes of earlier tests would still hear PlayerRespawnMessage.
static class Play
{
    public static ExampleHost Start(bool rbVariant = false)
    {
        FieldInfo events = typeof(Messager).GetField("Events", BindingFlags.NonPublic | BindingFlags.Static);
        ((IDictionary)events.GetValue(null)).Clear();
        return new ExampleHost(rbVariant);
    }

    public static ExampleHost Do(this ExampleHost host, params string[] lines)
    {
        foreach (string line in lines) Assert.StartsWith("frame", host.Run(line));
        return host;
    }

    // Carries the free capacity-1 battery into the empty socket and waits for it to dock.
    public static ExampleHost DockFreeBattery(this ExampleHost host) => host.Do("walk 16 0.51", "walk 22 0.51", "wait 60");

    // Takes the capacity-2 battery out of socket 1; the socket offers it from OnTriggerStay2D, one step after Enter.
    public static ExampleHost TakeSocketBattery(this ExampleHost host) => host.Do("walk 18 0.51", "wait 1", "interact");
}
