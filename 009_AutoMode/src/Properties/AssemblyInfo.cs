using System.Runtime.CompilerServices;

// The suite's tests (tests/AutoModeTests.cs) call the wizard's internal helpers.
[assembly: InternalsVisibleTo("Suite.Tests")]
