// Stand-in for Square (card payments, not served by any registry here): the two names the code keeps in fields; payments go through the app's scripts.
namespace Square;

/// <summary>The Square environment the client is set up for.</summary>
public sealed class Environment
{
    private Environment(string name) => Name = name;

    public static Environment Sandbox { get; } = new("sandbox");

    public string Name { get; }

    public override string ToString() => Name;
}

/// <summary>A Square API client; the code declares a field of it and never creates or calls one.</summary>
public class SquareClient
{
}
