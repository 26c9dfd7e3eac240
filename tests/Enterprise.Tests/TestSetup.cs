using Xunit;

// The jobs share RetailGlobal statics, forms and fixed ports: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
