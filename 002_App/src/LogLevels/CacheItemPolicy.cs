// Part 002 names the log level CacheItemPolicy; it is the one LogLevels.LogLevel enum.
global using CacheItemPolicy = LogLevels.LogLevel;
