// Does the till program's part, which no registry serves: loads the plug-in, waits for Enter or the
// end of standard input, and unloads it.
using (new Plugin.EntryPoint())
{
    System.Console.ReadLine();
}
