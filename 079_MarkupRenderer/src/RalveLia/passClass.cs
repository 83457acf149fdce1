using System.Drawing;
using System.Windows.Forms;

namespace RalveLia
{
/// <summary>
/// Static holder for one bitmap shared across classes; null until some code assigns it.
/// ThreadID carries progress in percent; SizeError flags an oversize tile; LastPass numbers
/// the last render pass asked for; Block is set while a render runs.
/// </summary>
public class passClass
{
static Bitmap ng;
static long thid;
static bool sizeerror;
static int lastpass;
static bool block;
public static Bitmap nugget
{
get
{
return ng;
}
set {
ng = value;
}
}
public static long ThreadID
{
get { return thid; }
set { thid = value; }
}
public static bool SizeError
{
get { return sizeerror; }
set { sizeerror = value; }
}
public static int LastPass
{
get { return lastpass; }
set { lastpass = value; }
}
public static bool Block
{
get { return block; }
set { block = value; }
}
}
}
