using Xunit;

// The engine stand-in is one process-wide world (objects, clock, scenes), as Unity's is: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
