using System.Drawing;
using System.Windows.Forms;

namespace RalveLia
{
/// <summary>
/// Static holder for one bitmap shared across classes; null until some code assigns it.
/// </summary>
class passClass
{
static Bitmap ng;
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
}
}
