/*
 * Error store for the smoke test that prints a fixed console notice and drops the failure details.
 */
using D365Library.Operations;

namespace D365API;

internal sealed class ConsoleErrorStore : ID365OperationErrorStore
{
    public void Save(D365OperationFailure failure) =>
        Console.WriteLine("Operation failure received by consumer error store; see response and SQL tracking for details.");
}
