/// <summary>
/// Holds fixed build-identification strings as public constants and has no behaviour of its own.
/// </summary>
public class Bamboo
{
    public const string VERSION = "26";
    public const string DATE = "2013-10-09T09:47:01.649+01:00";
    public const string PLAN = "";
    public const string PROJECT = "";
    public const string JOB = "";
}
