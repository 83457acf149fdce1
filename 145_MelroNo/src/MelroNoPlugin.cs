/*
 * Exports the current Paint.NET selection as a PNG file instead of changing the image. During
 * rendering, the selection's bounding box is copied from the source surface into a bitmap clipped
 * to the selection's shape. A save dialog is then shown on a separate STA thread, and the bitmap
 * is written to the chosen path. The last folder used is remembered in the current user's
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;

namespace MelroNo
{
  [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "RenroDor")]
  public class MelroNoPlugin : PropertyBasedEffect
  {
  	/// <summary>
  	/// Holds the clipped copy built by Render. saver reads it on the dialog thread, so it must be
  	/// assigned before savepng starts.
  	/// </summary>
  	private Bitmap bMap;
  
    public static string StaticName
    {
      get
      {
        return "TR's Export Selection";
      }
    }

    public static Image StaticIcon
    {
      get
      {
        return new Bitmap(typeof(MelroNoPlugin), "icon.png");
      }
    }

    public MelroNoPlugin()
      : base(StaticName, StaticIcon, "Selection", EffectFlags.None)
    {
    }

    protected override PropertyCollection OnCreatePropertyCollection()
    {
      List<Property> props = new List<Property>();
      return new PropertyCollection(props);
    }

    protected override void OnRender(Rectangle[] rois, int startIndex, int length)
    {
      if (length == 0) return;

      for (int i = startIndex; i < startIndex + length; ++i)
      {
        Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
      }
      
    }

    private void savepng()
    {
      // Common file dialogs need a single-threaded apartment, so the dialog runs on its own STA
      // thread. Join blocks rendering until the user has chosen a file and it has been written.
      Thread thread = new Thread(saver);
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
      thread.Join();
    }
    
    
   private string GetFileName()
   {
   	SaveFileDialog sfd = new SaveFileDialog(); 
   	
   	string fdDir=Environment.GetFolderPath(Environment.SpecialFolder.Personal);

   	RegistryKey rk = Registry.CurrentUser.OpenSubKey("MellaTia");
   	if (rk != null)
   	{
   		try
   		{
        		 // A missing value casts to null, and Directory.Exists(null) is false, so that
        		 // case falls back to Documents.
        		 fdDir = (string)rk.GetValue("ExportSelectionPath");
   			if (!Directory.Exists(fdDir))
   				{fdDir=Environment.GetFolderPath(Environment.SpecialFolder.Personal);}
       }
     catch
   		{fdDir=Environment.GetFolderPath(Environment.SpecialFolder.Personal);}
   	}
        sfd.InitialDirectory = fdDir;
   	sfd.Filter = "PNG file (*.png)|*.png";
   	sfd.FilterIndex = 1;
   	sfd.RestoreDirectory =false ;
   	
   	if(sfd.ShowDialog() == DialogResult.OK)
   	{
   		// Only a confirmed choice stores its folder, so the next export opens there.
   		RegistryKey rkw = Registry.CurrentUser.CreateSubKey("MellaTia");
        		rkw.SetValue("ExportSelectionPath", 
        		Path.GetDirectoryName(sfd.FileName));
   		rkw.Close();
   		return sfd.FileName;
   	}
       // The empty string tells saver that the dialog was cancelled, and it then writes nothing.
       return string.Empty;
   }
    
    private void saver()
    {
    string filename = GetFileName();
    if(!filename.Equals(string.Empty))
      { bMap.Save(filename);}
        }
    
    
    private void Render(Surface dst, Surface src, Rectangle rect) 

    { 
    Rectangle selectionBounds = 
    
    EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();  
    
    
    	// Signalling cancel after the first call makes every later rectangle of the same run
    	// return here, so the export happens once per run.
    	if (IsCancelRequested) return;
     	SignalCancelRequest();

        Application.DoEvents();
        
     	
	bMap = new Bitmap(selectionBounds.Width, selectionBounds.Height);
        PdnRegion region = EnvironmentParameters.GetSelection(src.Bounds);
                
	try 
	  {
	    Graphics mGraphics = Graphics.FromImage(bMap);

	    Region clip_region = new Region(region.GetRegionData());
	    // Shifts the clip into bitmap coordinates. With bounds at (100,50), selection pixel
	    // (105,52) lands at (5,2).
	    clip_region.Translate (-selectionBounds.Left, -selectionBounds.Top);
	    
	    mGraphics.SetClip (clip_region, CombineMode.Replace);
	    // With SourceCopy and the clip, pixels outside a non-rectangular selection keep the new
	    // bitmap's transparent background.
	    mGraphics.CompositingMode = CompositingMode.SourceCopy;
	    mGraphics.SmoothingMode = SmoothingMode.AntiAlias;
	    
            GraphicsUnit gu = GraphicsUnit.Pixel;
     	  mGraphics.DrawImage(src.CreateAliasedBitmap(), new Rectangle(0, 0, selectionBounds.Width,selectionBounds.Height), selectionBounds, gu);
     
     mGraphics.Dispose();
	    clip_region.Dispose ();
	    
		savepng();
	  }
	  catch {}
}
  }
}
