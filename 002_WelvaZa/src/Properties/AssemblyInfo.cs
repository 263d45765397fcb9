using System.Runtime.CompilerServices;

// The tests read the items' internal state (server state and detail, zone state).
[assembly: InternalsVisibleTo("WelvaZa.Tests")]
