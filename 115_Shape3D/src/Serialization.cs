/*
 * Defines a tree of plain classes whose leaves are string fields, grouping the Shape3D settings by
 * section: object shapes, rotation, position, projection, anti-aliasing, transparency and
 * lighting. Each class that owns child sections creates them in its parameterless constructor, so
 * a new Shap3DSettingData has every nested object in place while all string leaves start as null.
 * No parsing or range checking happens in these classes; numbers and switches are held as raw text
 * and must be converted by whatever reads them.
 */
namespace Shape3D
{
    #region settingfile



    /// <summary>
    /// Root of the tree; Version, Language and ObjectType are plain strings at the top level beside
    /// the section objects.
    /// </summary>
    public class Shap3DSettingData
    {

        public string Version;
        public string Language;
        public string ObjectType;

        public Object_Data ObjectData;

        public ObjectRotation_Data ObjectRotation;
        public MovingPosition_Data MovePosition;
        public Projection_Data Projection;
        public AntiAlias_Data AntiAlias;
        public Transparency_Data Transparency;
        public Lighting_Data Lighting;


        public Shap3DSettingData()
        {
            ObjectData = new Object_Data();

            ObjectRotation = new ObjectRotation_Data();
            MovePosition = new MovingPosition_Data();

            Projection = new Projection_Data();
            AntiAlias = new AntiAlias_Data();
            Transparency = new Transparency_Data();
            Lighting = new Lighting_Data();

        }

    }

    /// <summary>
    /// Holds the settings of all three shapes at once, not only the one named by ObjectType.
    /// </summary>
    public class Object_Data
    {
        public Sphere_Data Sphere;
        public Cylinder_Data Cylinder;
        public Box_Data Box;

        public Object_Data()
        {
            Sphere = new Sphere_Data();
            Cylinder = new Cylinder_Data();
            Box = new Box_Data();
        }
    }


    public class Sphere_Data
    {
        public string Scaling;

        public string HorizontalRadius;
        public string DepthRadius;
        public string VerticalRadius;
        public string TextureMap;
        public string TextureScale;
        public string TextureRotate;
    }

    public class Cylinder_Data
    {
        public string Scaling;
        public string HorizontalRadius;
        public string DepthRadius;
        public string Height;
        public string RoundedEdges;
        public string TextureMap;
        public string TextureScale;
        public string TextureRotate;

        public CylinderEnd_Data CylinderEnd;
        public CylinderFace_Data Face;

        public Cylinder_Data()
        {
            CylinderEnd = new CylinderEnd_Data();
            Face = new CylinderFace_Data();
        }
    }

    /// <summary>
    /// Besides the separate top and bottom pairs, Type and HeightOfBall hold a single style and
    /// height; EffectPluginConfigToken has fields only for the top and bottom values.
    /// </summary>
    public class CylinderEnd_Data
    {
        public string Type;
        public string HeightOfBall;

        public string TopStyle;
        public string TopHeightOfBall;

        public string BottomStyle;
        public string BottomHeightOfBall;

    }

    public class CylinderFace_Data
    {
        public string Top;
        public string Body;
        public string Bottom;

    }


    public class Box_Data
    {
        public string Scaling;
        public string Width;
        public string Depth;
        public string Height;
        public string RoundedEdges;
        public string TextureMap;
        public string TextureScale;
        public string TextureRotate;

        public BoxFace_Data Face;

        public Box_Data()
        {
            Face = new BoxFace_Data();
        }
    }

    public class BoxFace_Data
    {
        public string Front;
        public string Rear;
        public string Top;
        public string Bottom;
        public string Left;
        public string Right;

    }


    /// <summary>
    /// Three Axis entries in order, each a type code and an angle as text.
    /// </summary>
    public class ObjectRotation_Data
    {
        public Axis Axis1;
        public Axis Axis2;
        public Axis Axis3;
        public ObjectRotation_Data()
        {
            Axis1 = new Axis();
            Axis2 = new Axis();
            Axis3 = new Axis();

        }
    }

    public class MovingPosition_Data
    {
        public string X;
        public string Y;
    }

    public class Axis
    {
        public string Type;
        public string Angle;
    }

    public class Projection_Data
    {
        public string CameraAngle;

    }

    public class AntiAlias_Data
    {
        public string Switch;
        public string Leval;
    }
    public class Transparency_Data
    {
        public string Switch;
        public string AlphaChannel;
    }
    /// <summary>
    /// The Lambert and specular groups sit inside Lighting, so the whole shading setup forms one
    /// subtree beside Direction and Color.
    /// </summary>
    public class Lighting_Data
    {
        public string Switch;

        public string StrengthOfLight;
        public Direction_Data Direction;
        public Color_Data Color;
        public Lambert_Data Lambert;

        public SpecularHilight_Data SpecularHilight;

        public Lighting_Data()
        {
            Direction = new Direction_Data();
            Color = new Color_Data();
            Lambert= new Lambert_Data();
            SpecularHilight = new SpecularHilight_Data();
        }

    }

    public class Direction_Data
    {
        public string X;
        public string Y;
        public string Z;
    }

    public class Color_Data
    {
        public string R;
        public string G;
        public string B;
    }

    public class Lambert_Data
    {
        public string AmbientLighting;
        public string DiffuseReflectionRate;
    }

    /// <summary>
    /// Keeps the Phong and CookTorrance settings side by side; both are stored whatever
    /// HilightModel holds.
    /// </summary>
    public class SpecularHilight_Data
    {
        public string Switch;
        public string SpecularReflectionRate;
        public string HilightModel;
        public Phong_Data Phong;
        public CookTorrance_Data CookTorrance;

        public SpecularHilight_Data()
        {
            Phong = new Phong_Data();
            CookTorrance = new CookTorrance_Data();
        }
    }

    public class Phong_Data
    {
        public string PhongSize;
    }

    public class CookTorrance_Data
    {
        public string RefractiveRate;
        public Luster_Data Luster;
        public CookTorrance_Data()
        {
            Luster = new Luster_Data();
        }
    }

    /// <summary>
    /// Isotropy and the AnisotropyX/AnisotropyY pair are both stored whatever LusterType holds.
    /// </summary>
    public class Luster_Data
    {
        public string LusterType;

        public string Isotropy;

        public string AnisotropyX;
        public string AnisotropyY;
    }
    #endregion settingfile


}
