using Xunit;

// Static singletons survive between tests: every test class joins this one collection, run without parallelism.
[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection { }
