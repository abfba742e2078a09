/*
 * Turns the player's FrameCount into a rotation for a pivot object and a size for a square card
 * placed in front of it. Start fetches the bravitecPlayer on the same object, fills a table of
 * per-frame entries and sizes the card once. Each Update then walks that table and applies every
 * entry whose frame has been reached, so each frame ends with the values of the latest such entry.
 * That entry's angles, plus YawOffset on y, go to Pivot's local Euler angles, and twice its fov
 * goes to the private fov field. UpdateCard turns fov into the card's scale and distance, and fov
 * is the only state that Update and UpdateCard share.
 */
using UnityEngine;
using System.Collections.Generic;

public class bravitecPlayerCard : MonoBehaviour
{
	/// <summary>
	/// Degrees added to the y Euler angle of every entry Update applies; it has no effect on the
	/// card's size. For example, with YawOffset 10 the frame 0 entry sets the pivot to (0, 92, 0).
	/// </summary>
	public float YawOffset;
	/// <summary>
	/// UpdateCard uses this twice: as the card's distance along its parent's local z axis and as a
	/// factor in both scale axes. Because size and distance grow together, the angle the card spans
	/// from the parent's origin depends only on fov and not on CardDist.
	/// </summary>
	public float CardDist = 500;
	/// <summary>
	/// When true, UpdateCard negates the card's y scale, which mirrors it top to bottom; the x
	/// scale is left alone.
	/// </summary>
	public bool VideoFlipY;
	/// <summary>
	/// The transform that Update rotates. Nothing assigns it in this code. If it is left null,
	/// Start logs an error and every Update returns before doing anything, so neither the pivot nor
	/// the card size changes after Start.
	/// </summary>
	public GameObject Pivot;

	/// <summary>
	/// Set once in Start from this object's own components. Update reads its FrameCount and
	/// UpdateCard writes its FrameAspectRatio.
	/// </summary>
	private bravitecPlayer player;

	/// <summary>
	/// Full angle in degrees that UpdateCard sizes the card from. After the first UpdateCard call,
	/// Update stores twice an entry's fov here, so the table's values of 30 to 69 become 60 to 138.
	/// Every table value stays under 90, which keeps the doubled angle under 180, where the tangent
	/// in UpdateCard would grow without bound.
	/// </summary>
	private float fov = 30.0f;

    /// <summary>
    /// One table entry holds the pivot angles, the fov for the card and the first FrameCount at
    /// which they take effect.
    /// </summary>
    private struct FrameSync
    {
        /// <summary>
        /// Euler angles in degrees, already reordered by the constructor; Update adds YawOffset to
        /// y before applying them.
        /// </summary>
        public Vector3 rot;
        /// <summary>
        /// Update doubles this value before storing it in the class's fov field.
        /// </summary>
        public float fov;
        /// <summary>
        /// First FrameCount at which the entry applies. It stays in force until the FrameCount
        /// reaches an entry with a larger frame.
        /// </summary>
        public int frame;

        /// <summary>
        /// Takes the angles in the order x, y, z and stores them reordered and negated as (-z, -y,
        /// x). The caller's y therefore becomes the negated Euler y: for example, (0, -82, 0) is
        /// stored as rot (0, 82, 0). The fov and frame are stored as given.
        /// </summary>
        public FrameSync(float x, float y, float z, float camfov, int f)
        {
            rot = new Vector3(-z, -y, x);
            fov = camfov;
            frame = f;
        }
    }

    /// <summary>
    /// Filled only by InitData and read only by Update. Update lets the last matching entry win, so
    /// entries must stay in ascending frame order. An entry added out of order would be overwritten
    /// by any later entry with a smaller frame. When two entries share a frame, the one added later
    /// wins.
    /// </summary>
    List<FrameSync> keyframes = new List<FrameSync>();

    /// <summary>
    /// Sizes and places the card from the current fov. Start calls it once with the default fov,
    /// and Update calls it after each entry it applies. It also writes the player's
    /// FrameAspectRatio, so a value set there elsewhere does not survive a call.
    /// </summary>
    public void UpdateCard()
    {
        // Forced to 1 on every call. This makes the y scale below equal the x scale apart from the
        // flip sign, so the card is always square.
        player.FrameAspectRatio = 1;
         
        // Tangent of half the angle, which is half the card's extent per unit of distance. With
        // fov 60 this is tan(30°) ≈ 0.577, and with the starting fov of 30 it is tan(15°) ≈ 0.268.
        float screenHeight = Mathf.Tan(Mathf.Deg2Rad * fov * 0.5f);
        // Only the sign of the y scale changes, so width and height keep the same magnitude.
        float scaleFlip = VideoFlipY ? -1.0f : 1.0f;
        // Each side is 2 × tan(fov/2) × CardDist. With fov 60 and CardDist 500 this gives 2 ×
        // 0.577 × 500 ≈ 577.4 on x, and −577.4 on y if VideoFlipY is set. The z scale stays 1.
        transform.localScale = new Vector3(screenHeight * 2.0f * CardDist,
                                           screenHeight * 2.0f * CardDist * player.FrameAspectRatio * scaleFlip,
                                           1.0f);
        // Places the card CardDist straight ahead on its parent's local z axis, the same distance
        // used in the scale. For a mesh one unit across, the card therefore spans fov as seen from
        // the parent's origin.
        transform.localPosition = new Vector3(0, 0, CardDist);
    }

    /// <summary>
    /// Appends every table entry to keyframes in ascending frame order; Start calls it once. A
    /// second call would append the same entries again, and because the duplicates carry equal
    /// values, Update would still end on the same state. The table covers frame 0 and then frames
    /// 1055 through 1424. Every entry has x and z of 0, so only the pivot's y angle moves.
    /// </summary>
    void InitData()
    {
        // Holds for every FrameCount from 0 to 1054, because the next entry starts at 1055. Below
        // 0 no entry applies, and the pivot keeps whatever rotation it had. Its fov of 40 gives a
        // card angle of 80.
        keyframes.Add(new FrameSync( 0.0f, -82.0f,   0.0f,    40.0f,    0)); // in rotations, out fov
        // From here the frames run one apart, so a new entry takes over on almost every frame;
        // gaps are noted where they occur.
        keyframes.Add(new FrameSync( 0.0f, -75.24f,   0.0f,    30.0f,    1055));
        keyframes.Add(new FrameSync( 0.0f, -75.24f,   0.0f,    30.04f,   1057));
        keyframes.Add(new FrameSync( 0.0f, -75.24f,   0.0f,    30.09f,   1058));
        keyframes.Add(new FrameSync( 0.0f, -75.24f,   0.0f,    30.13f,   1059));
        keyframes.Add(new FrameSync( 0.0f, -75.24f,   0.0f,    30.18f,   1060));
        keyframes.Add(new FrameSync( 0.0f, -75.24f,   0.0f,    30.22f,   1061));
        keyframes.Add(new FrameSync( 0.0f, -75.24f,   0.0f,    30.26f,   1062));
        keyframes.Add(new FrameSync( 0.0f, -75.25f,   0.0f,    30.31f,   1063));
        keyframes.Add(new FrameSync( 0.0f, -75.25f,   0.0f,    30.35f,   1064));
        keyframes.Add(new FrameSync( 0.0f, -75.25f,   0.0f,    30.4f,    1065));
        keyframes.Add(new FrameSync( 0.0f, -75.27f,   0.0f,    30.44f,   1066));
        keyframes.Add(new FrameSync( 0.0f, -75.32f,   0.0f,    30.49f,   1067));
        keyframes.Add(new FrameSync( 0.0f, -75.37f,   0.0f,    30.53f,   1068));
        keyframes.Add(new FrameSync( 0.0f, -75.43f,   0.0f,    30.58f,   1069));
        keyframes.Add(new FrameSync( 0.0f, -75.48f,   0.0f,    30.62f,   1070));
        keyframes.Add(new FrameSync( 0.0f, -75.53f,   0.0f,    30.67f,   1071));
        keyframes.Add(new FrameSync( 0.0f, -75.58f,   0.0f,    30.71f,   1072));
        keyframes.Add(new FrameSync( 0.0f, -75.64f,   0.0f,    30.76f,   1073));
        keyframes.Add(new FrameSync( 0.0f, -75.71f,   0.0f,    30.8f,    1074));
        keyframes.Add(new FrameSync( 0.0f, -75.78f,   0.0f,    30.85f,   1075));
        keyframes.Add(new FrameSync( 0.0f, -75.85f,   0.0f,    30.89f,   1076));
        keyframes.Add(new FrameSync( 0.0f, -75.9f,   0.0f,    30.94f,   1077));
        keyframes.Add(new FrameSync( 0.0f, -75.96f,   0.0f,    30.99f,   1078));
        keyframes.Add(new FrameSync( 0.0f, -76.0f,   0.0f,    31.03f,   1079));
        keyframes.Add(new FrameSync( 0.0f, -76.02f,   0.0f,    31.08f,   1080));
        keyframes.Add(new FrameSync( 0.0f, -76.04f,   0.0f,    31.13f,   1081));
        keyframes.Add(new FrameSync( 0.0f, -76.06f,   0.0f,    31.17f,   1082));
        keyframes.Add(new FrameSync( 0.0f, -76.07f,   0.0f,    31.22f,   1083));
        keyframes.Add(new FrameSync( 0.0f, -76.08f,   0.0f,    31.27f,   1084));
        keyframes.Add(new FrameSync( 0.0f, -76.09f,   0.0f,    31.31f,   1085));
        keyframes.Add(new FrameSync( 0.0f, -76.09f,   0.0f,    31.36f,   1086));
        keyframes.Add(new FrameSync( 0.0f, -76.1f,   0.0f,    31.41f,   1087));
        keyframes.Add(new FrameSync( 0.0f, -76.1f,   0.0f,    31.45f,   1088));
        keyframes.Add(new FrameSync( 0.0f, -76.11f,   0.0f,    31.5f,   1089));
        keyframes.Add(new FrameSync( 0.0f, -76.11f,   0.0f,    31.55f,   1090));
        keyframes.Add(new FrameSync( 0.0f, -76.11f,   0.0f,    31.6f,   1091));
        keyframes.Add(new FrameSync( 0.0f, -76.11f,   0.0f,    31.64f,   1092));
        keyframes.Add(new FrameSync( 0.0f, -76.1f,   0.0f,    31.69f,   1093));
        keyframes.Add(new FrameSync( 0.0f, -76.1f,   0.0f,    31.74f,   1094));
        keyframes.Add(new FrameSync( 0.0f, -76.09f,   0.0f,    31.79f,   1095));
        keyframes.Add(new FrameSync( 0.0f, -76.08f,   0.0f,    31.84f,   1096));
        keyframes.Add(new FrameSync( 0.0f, -76.07f,   0.0f,    31.89f,   1097));
        keyframes.Add(new FrameSync( 0.0f, -76.06f,   0.0f,    31.93f,   1098));
        keyframes.Add(new FrameSync( 0.0f, -76.06f,   0.0f,    31.98f,   1099));
        keyframes.Add(new FrameSync( 0.0f, -76.07f,   0.0f,    32.03f,   1100));
        keyframes.Add(new FrameSync( 0.0f, -76.08f,   0.0f,    32.08f,   1101));
        keyframes.Add(new FrameSync( 0.0f, -76.1f,   0.0f,    32.13f,   1102));
        keyframes.Add(new FrameSync( 0.0f, -76.12f,   0.0f,    32.18f,   1103));
        keyframes.Add(new FrameSync( 0.0f, -76.14f,   0.0f,    32.23f,   1104));
        keyframes.Add(new FrameSync( 0.0f, -76.14f,   0.0f,    32.28f,   1105));
        keyframes.Add(new FrameSync( 0.0f, -76.14f,   0.0f,    32.33f,   1106));
        keyframes.Add(new FrameSync( 0.0f, -76.13f,   0.0f,    32.38f,   1107));
        keyframes.Add(new FrameSync( 0.0f, -76.12f,   0.0f,    32.43f,   1108));
        keyframes.Add(new FrameSync( 0.0f, -76.11f,   0.0f,    32.48f,   1109));
        keyframes.Add(new FrameSync( 0.0f, -76.09f,   0.0f,    32.53f,   1110));
        keyframes.Add(new FrameSync( 0.0f, -76.07f,   0.0f,    32.58f,   1111));
        keyframes.Add(new FrameSync( 0.0f, -76.04f,   0.0f,    32.63f,   1112));
        keyframes.Add(new FrameSync( 0.0f, -76.01f,   0.0f,    32.68f,   1113));
        keyframes.Add(new FrameSync( 0.0f, -75.98f,   0.0f,    32.73f,   1114));
        keyframes.Add(new FrameSync( 0.0f, -75.96f,   0.0f,    32.78f,   1115));
        keyframes.Add(new FrameSync( 0.0f, -75.93f,   0.0f,    32.83f,   1116));
        keyframes.Add(new FrameSync( 0.0f, -75.9f,   0.0f,    32.88f,   1117));
        keyframes.Add(new FrameSync( 0.0f, -75.87f,   0.0f,    32.94f,   1118));
        keyframes.Add(new FrameSync( 0.0f, -75.84f,   0.0f,    32.99f,   1119));
        keyframes.Add(new FrameSync( 0.0f, -75.8f,   0.0f,    33.04f,   1120));
        keyframes.Add(new FrameSync( 0.0f, -75.77f,   0.0f,    33.09f,   1121));
        keyframes.Add(new FrameSync( 0.0f, -75.72f,   0.0f,    33.14f,   1122));
        keyframes.Add(new FrameSync( 0.0f, -75.66f,   0.0f,    33.2f,   1123));
        keyframes.Add(new FrameSync( 0.0f, -75.59f,   0.0f,    33.25f,   1124));
        keyframes.Add(new FrameSync( 0.0f, -75.51f,   0.0f,    33.3f,   1125));
        keyframes.Add(new FrameSync( 0.0f, -75.42f,   0.0f,    33.35f,   1126));
        keyframes.Add(new FrameSync( 0.0f, -75.33f,   0.0f,    33.41f,   1127));
        keyframes.Add(new FrameSync( 0.0f, -75.22f,   0.0f,    33.46f,   1128));
        keyframes.Add(new FrameSync( 0.0f, -75.11f,   0.0f,    33.51f,   1129));
        keyframes.Add(new FrameSync( 0.0f, -75.0f,   0.0f,    33.56f,   1130));
        keyframes.Add(new FrameSync( 0.0f, -74.89f,   0.0f,    33.62f,   1131));
        keyframes.Add(new FrameSync( 0.0f, -74.77f,   0.0f,    33.67f,   1132));
        keyframes.Add(new FrameSync( 0.0f, -74.66f,   0.0f,    33.72f,   1133));
        keyframes.Add(new FrameSync( 0.0f, -74.56f,   0.0f,    33.78f,   1134));
        keyframes.Add(new FrameSync( 0.0f, -74.46f,   0.0f,    33.83f,   1135));
        keyframes.Add(new FrameSync( 0.0f, -74.38f,   0.0f,    33.89f,   1136));
        keyframes.Add(new FrameSync( 0.0f, -74.31f,   0.0f,    33.94f,   1137));
        keyframes.Add(new FrameSync( 0.0f, -74.25f,   0.0f,    33.99f,   1138));
        keyframes.Add(new FrameSync( 0.0f, -74.2f,   0.0f,    34.05f,   1139));
        keyframes.Add(new FrameSync( 0.0f, -74.16f,   0.0f,    34.1f,   1140));
        keyframes.Add(new FrameSync( 0.0f, -74.13f,   0.0f,    34.16f,   1141));
        keyframes.Add(new FrameSync( 0.0f, -74.1f,   0.0f,    34.21f,   1142));
        keyframes.Add(new FrameSync( 0.0f, -74.09f,   0.0f,    34.27f,   1143));
        keyframes.Add(new FrameSync( 0.0f, -74.09f,   0.0f,    34.32f,   1144));
        keyframes.Add(new FrameSync( 0.0f, -74.1f,   0.0f,    34.38f,   1145));
        keyframes.Add(new FrameSync( 0.0f, -74.12f,   0.0f,    34.44f,   1146));
        keyframes.Add(new FrameSync( 0.0f, -74.16f,   0.0f,    34.49f,   1147));
        keyframes.Add(new FrameSync( 0.0f, -74.21f,   0.0f,    34.55f,   1148));
        keyframes.Add(new FrameSync( 0.0f, -74.29f,   0.0f,    34.6f,   1149));
        keyframes.Add(new FrameSync( 0.0f, -74.37f,   0.0f,    34.66f,   1150));
        keyframes.Add(new FrameSync( 0.0f, -74.47f,   0.0f,    34.72f,   1151));
        keyframes.Add(new FrameSync( 0.0f, -74.57f,   0.0f,    34.77f,   1152));
        keyframes.Add(new FrameSync( 0.0f, -74.67f,   0.0f,    34.83f,   1153));
        keyframes.Add(new FrameSync( 0.0f, -74.76f,   0.0f,    34.89f,   1154));
        keyframes.Add(new FrameSync( 0.0f, -74.85f,   0.0f,    34.94f,   1155));
        keyframes.Add(new FrameSync( 0.0f, -74.92f,   0.0f,    35.0f,   1156));
        // From frame 1157 the fov steps grow from about 0.05 to about 0.2 per frame, and they keep
        // growing to about 0.44 at frame 1245 before dropping to about 0.3.
        keyframes.Add(new FrameSync( 0.0f, -74.97f,   0.0f,    35.2f,   1157));
        keyframes.Add(new FrameSync( 0.0f, -74.99f,   0.0f,    35.41f,   1158));
        keyframes.Add(new FrameSync( 0.0f, -74.99f,   0.0f,    35.62f,   1159));
        keyframes.Add(new FrameSync( 0.0f, -74.95f,   0.0f,    35.83f,   1160));
        keyframes.Add(new FrameSync( 0.0f, -74.88f,   0.0f,    36.04f,   1161));
        keyframes.Add(new FrameSync( 0.0f, -74.78f,   0.0f,    36.26f,   1162));
        keyframes.Add(new FrameSync( 0.0f, -74.68f,   0.0f,    36.47f,   1163));
        keyframes.Add(new FrameSync( 0.0f, -74.59f,   0.0f,    36.69f,   1164));
        keyframes.Add(new FrameSync( 0.0f, -74.52f,   0.0f,    36.91f,   1165));
        keyframes.Add(new FrameSync( 0.0f, -74.45f,   0.0f,    37.14f,   1166));
        keyframes.Add(new FrameSync( 0.0f, -74.4f,   0.0f,    37.36f,   1167));
        keyframes.Add(new FrameSync( 0.0f, -74.37f,   0.0f,    37.59f,   1168));
        keyframes.Add(new FrameSync( 0.0f, -74.35f,   0.0f,    37.82f,   1169));
        keyframes.Add(new FrameSync( 0.0f, -74.36f,   0.0f,    38.06f,   1170));
        keyframes.Add(new FrameSync( 0.0f, -74.36f,   0.0f,    38.29f,   1171));
        keyframes.Add(new FrameSync( 0.0f, -74.34f,   0.0f,    38.53f,   1172));
        keyframes.Add(new FrameSync( 0.0f, -74.31f,   0.0f,    38.77f,   1173));
        keyframes.Add(new FrameSync( 0.0f, -74.27f,   0.0f,    39.01f,   1174));
        keyframes.Add(new FrameSync( 0.0f, -74.23f,   0.0f,    39.26f,   1175));
        keyframes.Add(new FrameSync( 0.0f, -74.19f,   0.0f,    39.51f,   1176));
        keyframes.Add(new FrameSync( 0.0f, -74.15f,   0.0f,    39.76f,   1177));
        keyframes.Add(new FrameSync( 0.0f, -74.12f,   0.0f,    40.01f,   1178));
        keyframes.Add(new FrameSync( 0.0f, -74.08f,   0.0f,    40.27f,   1179));
        keyframes.Add(new FrameSync( 0.0f, -74.05f,   0.0f,    40.53f,   1180));
        keyframes.Add(new FrameSync( 0.0f, -74.01f,   0.0f,    40.79f,   1181));
        keyframes.Add(new FrameSync( 0.0f, -73.97f,   0.0f,    41.06f,   1182));
        keyframes.Add(new FrameSync( 0.0f, -73.92f,   0.0f,    41.32f,   1183));
        keyframes.Add(new FrameSync( 0.0f, -73.87f,   0.0f,    41.59f,   1184));
        keyframes.Add(new FrameSync( 0.0f, -73.81f,   0.0f,    41.87f,   1185));
        keyframes.Add(new FrameSync( 0.0f, -73.75f,   0.0f,    42.14f,   1186));
        keyframes.Add(new FrameSync( 0.0f, -73.68f,   0.0f,    42.42f,   1187));
        keyframes.Add(new FrameSync( 0.0f, -73.6f,   0.0f,    42.71f,   1188));
        keyframes.Add(new FrameSync( 0.0f, -73.52f,   0.0f,    42.99f,   1189));
        keyframes.Add(new FrameSync( 0.0f, -73.43f,   0.0f,    43.28f,   1190));
        keyframes.Add(new FrameSync( 0.0f, -73.33f,   0.0f,    43.57f,   1191));
        keyframes.Add(new FrameSync( 0.0f, -73.21f,   0.0f,    43.87f,   1192));
        keyframes.Add(new FrameSync( 0.0f, -73.09f,   0.0f,    44.16f,   1193));
        keyframes.Add(new FrameSync( 0.0f, -72.95f,   0.0f,    44.46f,   1194));
        keyframes.Add(new FrameSync( 0.0f, -72.8f,   0.0f,    44.77f,   1195));
        keyframes.Add(new FrameSync( 0.0f, -72.64f,   0.0f,    45.08f,   1196));
        keyframes.Add(new FrameSync( 0.0f, -72.48f,   0.0f,    45.39f,   1197));
        keyframes.Add(new FrameSync( 0.0f, -72.29f,   0.0f,    45.7f,   1198));
        keyframes.Add(new FrameSync( 0.0f, -72.06f,   0.0f,    46.02f,   1199));
        keyframes.Add(new FrameSync( 0.0f, -71.81f,   0.0f,    46.34f,   1200));
        keyframes.Add(new FrameSync( 0.0f, -71.53f,   0.0f,    46.67f,   1201));
        keyframes.Add(new FrameSync( 0.0f, -71.24f,   0.0f,    46.99f,   1202));
        keyframes.Add(new FrameSync( 0.0f, -70.94f,   0.0f,    47.33f,   1203));
        keyframes.Add(new FrameSync( 0.0f, -70.63f,   0.0f,    47.66f,   1204));
        keyframes.Add(new FrameSync( 0.0f, -70.32f,   0.0f,    48.0f,   1205));
        keyframes.Add(new FrameSync( 0.0f, -70.02f,   0.0f,    48.31f,   1206));
        keyframes.Add(new FrameSync( 0.0f, -69.71f,   0.0f,    48.62f,   1207));
        keyframes.Add(new FrameSync( 0.0f, -69.41f,   0.0f,    48.94f,   1208));
        keyframes.Add(new FrameSync( 0.0f, -69.11f,   0.0f,    49.26f,   1209));
        keyframes.Add(new FrameSync( 0.0f, -68.82f,   0.0f,    49.58f,   1210));
        keyframes.Add(new FrameSync( 0.0f, -68.55f,   0.0f,    49.91f,   1211));
        keyframes.Add(new FrameSync( 0.0f, -68.31f,   0.0f,    50.24f,   1212));
        keyframes.Add(new FrameSync( 0.0f, -68.09f,   0.0f,    50.57f,   1213));
        keyframes.Add(new FrameSync( 0.0f, -67.88f,   0.0f,    50.91f,   1214));
        keyframes.Add(new FrameSync( 0.0f, -67.69f,   0.0f,    51.25f,   1215));
        keyframes.Add(new FrameSync( 0.0f, -67.53f,   0.0f,    51.59f,   1216));
        keyframes.Add(new FrameSync( 0.0f, -67.39f,   0.0f,    51.93f,   1217));
        keyframes.Add(new FrameSync( 0.0f, -67.29f,   0.0f,    52.28f,   1218));
        keyframes.Add(new FrameSync( 0.0f, -67.23f,   0.0f,    52.63f,   1219));
        keyframes.Add(new FrameSync( 0.0f, -67.21f,   0.0f,    52.99f,   1220));
        keyframes.Add(new FrameSync( 0.0f, -67.23f,   0.0f,    53.35f,   1221));
        keyframes.Add(new FrameSync( 0.0f, -67.28f,   0.0f,    53.71f,   1222));
        keyframes.Add(new FrameSync( 0.0f, -67.37f,   0.0f,    54.08f,   1223));
        keyframes.Add(new FrameSync( 0.0f, -67.51f,   0.0f,    54.45f,   1224));
        keyframes.Add(new FrameSync( 0.0f, -67.68f,   0.0f,    54.82f,   1225));
        keyframes.Add(new FrameSync( 0.0f, -67.86f,   0.0f,    55.19f,   1226));
        keyframes.Add(new FrameSync( 0.0f, -68.06f,   0.0f,    55.57f,   1227));
        keyframes.Add(new FrameSync( 0.0f, -68.25f,   0.0f,    55.96f,   1228));
        keyframes.Add(new FrameSync( 0.0f, -68.42f,   0.0f,    56.34f,   1229));
        keyframes.Add(new FrameSync( 0.0f, -68.56f,   0.0f,    56.73f,   1230));
        keyframes.Add(new FrameSync( 0.0f, -68.65f,   0.0f,    57.12f,   1231));
        keyframes.Add(new FrameSync( 0.0f, -68.69f,   0.0f,    57.52f,   1232));
        keyframes.Add(new FrameSync( 0.0f, -68.69f,   0.0f,    57.92f,   1233));
        keyframes.Add(new FrameSync( 0.0f, -68.67f,   0.0f,    58.32f,   1234));
        keyframes.Add(new FrameSync( 0.0f, -68.64f,   0.0f,    58.73f,   1235));
        keyframes.Add(new FrameSync( 0.0f, -68.59f,   0.0f,    59.14f,   1236));
        keyframes.Add(new FrameSync( 0.0f, -68.52f,   0.0f,    59.56f,   1237));
        keyframes.Add(new FrameSync( 0.0f, -68.42f,   0.0f,    59.98f,   1238));
        keyframes.Add(new FrameSync( 0.0f, -68.32f,   0.0f,    60.4f,   1239));
        keyframes.Add(new FrameSync( 0.0f, -68.21f,   0.0f,    60.82f,   1240));
        keyframes.Add(new FrameSync( 0.0f, -68.1f,   0.0f,    61.25f,   1241));
        keyframes.Add(new FrameSync( 0.0f, -67.98f,   0.0f,    61.68f,   1242));
        keyframes.Add(new FrameSync( 0.0f, -67.86f,   0.0f,    62.12f,   1243));
        keyframes.Add(new FrameSync( 0.0f, -67.74f,   0.0f,    62.56f,   1244));
        keyframes.Add(new FrameSync( 0.0f, -67.63f,   0.0f,    63.0f,   1245));
        keyframes.Add(new FrameSync( 0.0f, -67.54f,   0.0f,    63.29f,   1246));
        keyframes.Add(new FrameSync( 0.0f, -67.45f,   0.0f,    63.57f,   1247));
        keyframes.Add(new FrameSync( 0.0f, -67.38f,   0.0f,    63.86f,   1248));
        keyframes.Add(new FrameSync( 0.0f, -67.33f,   0.0f,    64.15f,   1249));
        keyframes.Add(new FrameSync( 0.0f, -67.3f,   0.0f,    64.45f,   1250));
        keyframes.Add(new FrameSync( 0.0f, -67.29f,   0.0f,    64.74f,   1251));
        keyframes.Add(new FrameSync( 0.0f, -67.32f,   0.0f,    65.04f,   1252));
        keyframes.Add(new FrameSync( 0.0f, -67.38f,   0.0f,    65.33f,   1253));
        keyframes.Add(new FrameSync( 0.0f, -67.49f,   0.0f,    65.63f,   1254));
        keyframes.Add(new FrameSync( 0.0f, -67.63f,   0.0f,    65.93f,   1255));
        keyframes.Add(new FrameSync( 0.0f, -67.8f,   0.0f,    66.23f,   1256));
        keyframes.Add(new FrameSync( 0.0f, -68.02f,   0.0f,    66.53f,   1257));
        keyframes.Add(new FrameSync( 0.0f, -68.29f,   0.0f,    66.84f,   1258));
        keyframes.Add(new FrameSync( 0.0f, -68.61f,   0.0f,    67.14f,   1259));
        keyframes.Add(new FrameSync( 0.0f, -68.97f,   0.0f,    67.45f,   1260));
        keyframes.Add(new FrameSync( 0.0f, -69.39f,   0.0f,    67.76f,   1261));
        keyframes.Add(new FrameSync( 0.0f, -69.86f,   0.0f,    68.06f,   1262));
        keyframes.Add(new FrameSync( 0.0f, -70.41f,   0.0f,    68.38f,   1263));
        keyframes.Add(new FrameSync( 0.0f, -71.01f,   0.0f,    68.69f,   1264));
        keyframes.Add(new FrameSync( 0.0f, -71.71f,   0.0f,    69.0f,   1265));
        // From frame 1265 to 1285 the fov stays at 69, the largest value in the table, which gives
        // a card angle of 138 while the yaw keeps changing.
        keyframes.Add(new FrameSync( 0.0f, -72.49f,   0.0f,    69.0f,   1266));
        keyframes.Add(new FrameSync( 0.0f, -73.34f,   0.0f,    69.0f,   1267));
        keyframes.Add(new FrameSync( 0.0f, -74.25f,   0.0f,    69.0f,   1268));
        keyframes.Add(new FrameSync( 0.0f, -75.2f,   0.0f,    69.0f,   1269));
        keyframes.Add(new FrameSync( 0.0f, -76.16f,   0.0f,    69.0f,   1270));
        keyframes.Add(new FrameSync( 0.0f, -77.11f,   0.0f,    69.0f,   1271));
        keyframes.Add(new FrameSync( 0.0f, -78.02f,   0.0f,    69.0f,   1272));
        keyframes.Add(new FrameSync( 0.0f, -78.87f,   0.0f,    69.0f,   1273));
        keyframes.Add(new FrameSync( 0.0f, -79.64f,   0.0f,    69.0f,   1274));
        keyframes.Add(new FrameSync( 0.0f, -80.35f,   0.0f,    69.0f,   1275));
        keyframes.Add(new FrameSync( 0.0f, -81.04f,   0.0f,    69.0f,   1276));
        keyframes.Add(new FrameSync( 0.0f, -81.69f,   0.0f,    69.0f,   1277));
        keyframes.Add(new FrameSync( 0.0f, -82.31f,   0.0f,    69.0f,   1278));
        keyframes.Add(new FrameSync( 0.0f, -82.88f,   0.0f,    69.0f,   1279));
        keyframes.Add(new FrameSync( 0.0f, -83.41f,   0.0f,    69.0f,   1280));
        keyframes.Add(new FrameSync( 0.0f, -83.89f,   0.0f,    69.0f,   1281));
        keyframes.Add(new FrameSync( 0.0f, -84.33f,   0.0f,    69.0f,   1282));
        keyframes.Add(new FrameSync( 0.0f, -84.74f,   0.0f,    69.0f,   1283));
        keyframes.Add(new FrameSync( 0.0f, -85.12f,   0.0f,    69.0f,   1284));
        keyframes.Add(new FrameSync( 0.0f, -85.48f,   0.0f,    69.0f,   1285));
        // From frame 1286 the fov falls by about 0.1 per frame.
        keyframes.Add(new FrameSync( 0.0f, -85.8f,   0.0f,    68.9f,   1286));
        keyframes.Add(new FrameSync( 0.0f, -86.1f,   0.0f,    68.8f,   1287));
        keyframes.Add(new FrameSync( 0.0f, -86.37f,   0.0f,    68.69f,   1288));
        keyframes.Add(new FrameSync( 0.0f, -86.6f,   0.0f,    68.59f,   1289));
        keyframes.Add(new FrameSync( 0.0f, -86.81f,   0.0f,    68.49f,   1290));
        keyframes.Add(new FrameSync( 0.0f, -86.99f,   0.0f,    68.39f,   1291));
        // The y value jumps here from −86.99 to −92.85 in one frame. Update applies entries as
        // they are, with no blending, so the pivot's y angle steps from 86.99 to 92.85, about 5.86
        // degrees, between frames 1291 and 1292.
        keyframes.Add(new FrameSync( 0.0f, -92.85f,   0.0f,    68.29f,   1292));
        keyframes.Add(new FrameSync( 0.0f, -92.71f,   0.0f,    68.19f,   1293));
        keyframes.Add(new FrameSync( 0.0f, -92.6f,   0.0f,    68.09f,   1294));
        keyframes.Add(new FrameSync( 0.0f, -92.5f,   0.0f,    67.99f,   1295));
        keyframes.Add(new FrameSync( 0.0f, -92.43f,   0.0f,    67.89f,   1296));
        keyframes.Add(new FrameSync( 0.0f, -92.38f,   0.0f,    67.78f,   1297));
        keyframes.Add(new FrameSync( 0.0f, -92.34f,   0.0f,    67.68f,   1298));
        keyframes.Add(new FrameSync( 0.0f, -92.31f,   0.0f,    67.58f,   1299));
        keyframes.Add(new FrameSync( 0.0f, -92.29f,   0.0f,    67.48f,   1300));
        keyframes.Add(new FrameSync( 0.0f, -92.28f,   0.0f,    67.38f,   1301));
        keyframes.Add(new FrameSync( 0.0f, -92.27f,   0.0f,    67.28f,   1302));
        keyframes.Add(new FrameSync( 0.0f, -92.27f,   0.0f,    67.18f,   1303));
        keyframes.Add(new FrameSync( 0.0f, -92.26f,   0.0f,    67.08f,   1304));
        keyframes.Add(new FrameSync( 0.0f, -92.26f,   0.0f,    66.99f,   1305));
        keyframes.Add(new FrameSync( 0.0f, -92.26f,   0.0f,    66.89f,   1306));
        keyframes.Add(new FrameSync( 0.0f, -92.26f,   0.0f,    66.79f,   1307));
        keyframes.Add(new FrameSync( 0.0f, -92.26f,   0.0f,    66.69f,   1308));
        keyframes.Add(new FrameSync( 0.0f, -92.27f,   0.0f,    66.59f,   1309));
        keyframes.Add(new FrameSync( 0.0f, -92.28f,   0.0f,    66.49f,   1310));
        keyframes.Add(new FrameSync( 0.0f, -92.29f,   0.0f,    66.39f,   1311));
        keyframes.Add(new FrameSync( 0.0f, -92.31f,   0.0f,    66.29f,   1312));
        keyframes.Add(new FrameSync( 0.0f, -92.34f,   0.0f,    66.2f,   1313));
        keyframes.Add(new FrameSync( 0.0f, -92.37f,   0.0f,    66.1f,   1314));
        // The fov reaches 66 at frame 1315 and holds there through frame 1335.
        keyframes.Add(new FrameSync( 0.0f, -92.41f,   0.0f,    66.0f,   1315));
        keyframes.Add(new FrameSync( 0.0f, -92.46f,   0.0f,    66.0f,   1316));
        keyframes.Add(new FrameSync( 0.0f, -92.52f,   0.0f,    66.0f,   1317));
        keyframes.Add(new FrameSync( 0.0f, -92.6f,   0.0f,    66.0f,   1318));
        keyframes.Add(new FrameSync( 0.0f, -92.68f,   0.0f,    66.0f,   1319));
        keyframes.Add(new FrameSync( 0.0f, -92.79f,   0.0f,    66.0f,   1320));
        // The y value steps back from −92.79 to −87.09, so the pivot turns about 5.7 degrees the
        // other way between frames 1320 and 1321.
        keyframes.Add(new FrameSync( 0.0f, -87.09f,   0.0f,    66.0f,   1321));
        keyframes.Add(new FrameSync( 0.0f, -86.94f,   0.0f,    66.0f,   1322));
        keyframes.Add(new FrameSync( 0.0f, -86.78f,   0.0f,    66.0f,   1323));
        keyframes.Add(new FrameSync( 0.0f, -86.6f,   0.0f,    66.0f,   1324));
        keyframes.Add(new FrameSync( 0.0f, -86.39f,   0.0f,    66.0f,   1325));
        keyframes.Add(new FrameSync( 0.0f, -86.17f,   0.0f,    66.0f,   1326));
        keyframes.Add(new FrameSync( 0.0f, -85.93f,   0.0f,    66.0f,   1327));
        keyframes.Add(new FrameSync( 0.0f, -85.66f,   0.0f,    66.0f,   1328));
        keyframes.Add(new FrameSync( 0.0f, -85.38f,   0.0f,    66.0f,   1329));
        keyframes.Add(new FrameSync( 0.0f, -85.08f,   0.0f,    66.0f,   1330));
        keyframes.Add(new FrameSync( 0.0f, -84.74f,   0.0f,    66.0f,   1331));
        keyframes.Add(new FrameSync( 0.0f, -84.38f,   0.0f,    66.0f,   1332));
        keyframes.Add(new FrameSync( 0.0f, -84.0f,   0.0f,    66.0f,   1333));
        keyframes.Add(new FrameSync( 0.0f, -83.6f,   0.0f,    66.0f,   1334));
        keyframes.Add(new FrameSync( 0.0f, -83.19f,   0.0f,    66.0f,   1335));
        // From frame 1336 the fov falls again, first by about 0.5 per frame. From frame 1356 it
        // falls by about 1.4 per frame, with the steps shrinking as it eases down to 30 at frame
        // 1385.
        keyframes.Add(new FrameSync( 0.0f, -82.77f,   0.0f,    65.51f,   1336));
        keyframes.Add(new FrameSync( 0.0f, -82.35f,   0.0f,    65.03f,   1337));
        keyframes.Add(new FrameSync( 0.0f, -81.93f,   0.0f,    64.55f,   1338));
        keyframes.Add(new FrameSync( 0.0f, -81.52f,   0.0f,    64.08f,   1339));
        keyframes.Add(new FrameSync( 0.0f, -81.1f,   0.0f,    63.61f,   1340));
        keyframes.Add(new FrameSync( 0.0f, -80.7f,   0.0f,    63.14f,   1341));
        keyframes.Add(new FrameSync( 0.0f, -80.3f,   0.0f,    62.68f,   1342));
        keyframes.Add(new FrameSync( 0.0f, -79.92f,   0.0f,    62.22f,   1343));
        keyframes.Add(new FrameSync( 0.0f, -79.55f,   0.0f,    61.76f,   1344));
        keyframes.Add(new FrameSync( 0.0f, -79.21f,   0.0f,    61.31f,   1345));
        keyframes.Add(new FrameSync( 0.0f, -78.89f,   0.0f,    60.86f,   1346));
        keyframes.Add(new FrameSync( 0.0f, -78.6f,   0.0f,    60.41f,   1347));
        keyframes.Add(new FrameSync( 0.0f, -78.33f,   0.0f,    59.97f,   1348));
        keyframes.Add(new FrameSync( 0.0f, -78.1f,   0.0f,    59.54f,   1349));
        keyframes.Add(new FrameSync( 0.0f, -77.89f,   0.0f,    59.11f,   1350));
        keyframes.Add(new FrameSync( 0.0f, -77.72f,   0.0f,    58.68f,   1351));
        keyframes.Add(new FrameSync( 0.0f, -77.59f,   0.0f,    58.25f,   1352));
        keyframes.Add(new FrameSync( 0.0f, -77.5f,   0.0f,    57.83f,   1353));
        keyframes.Add(new FrameSync( 0.0f, -77.43f,   0.0f,    57.41f,   1354));
        keyframes.Add(new FrameSync( 0.0f, -77.4f,   0.0f,    57.0f,   1355));
        keyframes.Add(new FrameSync( 0.0f, -77.4f,   0.0f,    55.57f,   1356));
        keyframes.Add(new FrameSync( 0.0f, -77.43f,   0.0f,    54.19f,   1357));
        keyframes.Add(new FrameSync( 0.0f, -77.48f,   0.0f,    52.85f,   1358));
        keyframes.Add(new FrameSync( 0.0f, -77.54f,   0.0f,    51.56f,   1359));
        keyframes.Add(new FrameSync( 0.0f, -77.61f,   0.0f,    50.31f,   1360));
        keyframes.Add(new FrameSync( 0.0f, -77.67f,   0.0f,    49.11f,   1361));
        keyframes.Add(new FrameSync( 0.0f, -77.74f,   0.0f,    47.95f,   1362));
        keyframes.Add(new FrameSync( 0.0f, -77.79f,   0.0f,    46.83f,   1363));
        keyframes.Add(new FrameSync( 0.0f, -77.84f,   0.0f,    45.75f,   1364));
        keyframes.Add(new FrameSync( 0.0f, -77.87f,   0.0f,    44.71f,   1365));
        keyframes.Add(new FrameSync( 0.0f, -77.89f,   0.0f,    43.7f,   1366));
        keyframes.Add(new FrameSync( 0.0f, -77.89f,   0.0f,    42.73f,   1367));
        keyframes.Add(new FrameSync( 0.0f, -77.87f,   0.0f,    41.8f,   1368));
        keyframes.Add(new FrameSync( 0.0f, -77.84f,   0.0f,    40.89f,   1369));
        keyframes.Add(new FrameSync( 0.0f, -77.79f,   0.0f,    40.02f,   1370));
        keyframes.Add(new FrameSync( 0.0f, -77.73f,   0.0f,    39.18f,   1371));
        keyframes.Add(new FrameSync( 0.0f, -77.65f,   0.0f,    38.37f,   1372));
        keyframes.Add(new FrameSync( 0.0f, -77.55f,   0.0f,    37.59f,   1373));
        keyframes.Add(new FrameSync( 0.0f, -77.43f,   0.0f,    36.83f,   1374));
        keyframes.Add(new FrameSync( 0.0f, -77.29f,   0.0f,    36.1f,   1375));
        keyframes.Add(new FrameSync( 0.0f, -77.12f,   0.0f,    35.4f,   1376));
        keyframes.Add(new FrameSync( 0.0f, -76.93f,   0.0f,    34.72f,   1377));
        keyframes.Add(new FrameSync( 0.0f, -76.73f,   0.0f,    34.06f,   1378));
        keyframes.Add(new FrameSync( 0.0f, -76.51f,   0.0f,    33.42f,   1379));
        keyframes.Add(new FrameSync( 0.0f, -76.28f,   0.0f,    32.8f,   1380));
        keyframes.Add(new FrameSync( 0.0f, -76.05f,   0.0f,    32.2f,   1381));
        keyframes.Add(new FrameSync( 0.0f, -75.83f,   0.0f,    31.63f,   1382));
        keyframes.Add(new FrameSync( 0.0f, -75.62f,   0.0f,    31.07f,   1383));
        keyframes.Add(new FrameSync( 0.0f, -75.44f,   0.0f,    30.53f,   1384));
        // From frame 1385 the fov stays at 30, a card angle of 60, to the end of the table.
        keyframes.Add(new FrameSync( 0.0f, -75.29f,   0.0f,    30.0f,   1385));
        keyframes.Add(new FrameSync( 0.0f, -75.17f,   0.0f,    30.0f,   1386));
        keyframes.Add(new FrameSync( 0.0f, -75.08f,   0.0f,    30.0f,   1387));
        keyframes.Add(new FrameSync( 0.0f, -75.03f,   0.0f,    30.0f,   1388));
        keyframes.Add(new FrameSync( 0.0f, -74.99f,   0.0f,    30.0f,   1389));
        keyframes.Add(new FrameSync( 0.0f, -74.96f,   0.0f,    30.0f,   1390));
        keyframes.Add(new FrameSync( 0.0f, -74.95f,   0.0f,    30.0f,   1391));
        // There is no entry for frame 1392, so the entry for 1391 stays in force for frames 1391
        // and 1392.
        keyframes.Add(new FrameSync( 0.0f, -74.97f,   0.0f,    30.0f,   1393));
        keyframes.Add(new FrameSync( 0.0f, -75.01f,   0.0f,    30.0f,   1394));
        keyframes.Add(new FrameSync( 0.0f, -75.06f,   0.0f,    30.0f,   1395));
        keyframes.Add(new FrameSync( 0.0f, -75.13f,   0.0f,    30.0f,   1396));
        keyframes.Add(new FrameSync( 0.0f, -75.2f,   0.0f,    30.0f,   1397));
        keyframes.Add(new FrameSync( 0.0f, -75.27f,   0.0f,    30.0f,   1398));
        keyframes.Add(new FrameSync( 0.0f, -75.34f,   0.0f,    30.0f,   1399));
        keyframes.Add(new FrameSync( 0.0f, -75.39f,   0.0f,    30.0f,   1400));
        keyframes.Add(new FrameSync( 0.0f, -75.44f,   0.0f,    30.0f,   1401));
        keyframes.Add(new FrameSync( 0.0f, -75.47f,   0.0f,    30.0f,   1402));
        keyframes.Add(new FrameSync( 0.0f, -75.5f,   0.0f,    30.0f,   1403));
        keyframes.Add(new FrameSync( 0.0f, -75.51f,   0.0f,    30.0f,   1404));
        keyframes.Add(new FrameSync( 0.0f, -75.52f,   0.0f,    30.0f,   1405));
        // Frames 1406 and 1407 have no entry, so the entry for 1405 covers frames 1405 through
        // 1407.
        keyframes.Add(new FrameSync( 0.0f, -75.51f,   0.0f,    30.0f,   1408));
        keyframes.Add(new FrameSync( 0.0f, -75.5f,   0.0f,    30.0f,   1409));
        keyframes.Add(new FrameSync( 0.0f, -75.49f,   0.0f,    30.0f,   1410));
        keyframes.Add(new FrameSync( 0.0f, -75.47f,   0.0f,    30.0f,   1411));
        keyframes.Add(new FrameSync( 0.0f, -75.45f,   0.0f,    30.0f,   1412));
        keyframes.Add(new FrameSync( 0.0f, -75.43f,   0.0f,    30.0f,   1413));
        keyframes.Add(new FrameSync( 0.0f, -75.4f,   0.0f,    30.0f,   1414));
        keyframes.Add(new FrameSync( 0.0f, -75.38f,   0.0f,    30.0f,   1415));
        keyframes.Add(new FrameSync( 0.0f, -75.36f,   0.0f,    30.0f,   1416));
        keyframes.Add(new FrameSync( 0.0f, -75.34f,   0.0f,    30.0f,   1417));
        keyframes.Add(new FrameSync( 0.0f, -75.32f,   0.0f,    30.0f,   1418));
        keyframes.Add(new FrameSync( 0.0f, -75.3f,   0.0f,    30.0f,   1419));
        keyframes.Add(new FrameSync( 0.0f, -75.28f,   0.0f,    30.0f,   1420));
        keyframes.Add(new FrameSync( 0.0f, -75.27f,   0.0f,    30.0f,   1421));
        keyframes.Add(new FrameSync( 0.0f, -75.26f,   0.0f,    30.0f,   1422));
        keyframes.Add(new FrameSync( 0.0f, -75.25f,   0.0f,    30.0f,   1423));
        // The last entry. Every FrameCount from 1424 upward keeps it, so the pivot settles at y
        // 75.24 plus YawOffset and the card at an angle of 60.
        keyframes.Add(new FrameSync( 0.0f, -75.24f,   0.0f,    30.0f,   1424));
    }

    /// <summary>
    /// Order matters here. The player must be fetched before UpdateCard reads it, and the table
    /// must be filled before Update first runs. The card is sized from the default fov of 30 before
    /// any entry applies. If this object has no bravitecPlayer, UpdateCard fails when it tries to
    /// use it.
    /// </summary>
    void Start()
    {
        // Fetched only here, so a bravitecPlayer added to or replaced on this object later is not
        // picked up.
        player = GetComponent<bravitecPlayer>();
        InitData();
        // Until the first Update, the card uses fov 30, which gives sides of about 2 × 0.268 × 500
        // ≈ 267.9 at the default CardDist.
        UpdateCard();
        // This only logs. Start still runs to the end, and Update then returns early on every
        // frame.
        if (Pivot == null) Debug.LogError("Pivot not set for the player card");
    }

    /// <summary>
    /// Runs every frame. Each pass starts again from the first entry, so once FrameCount is at
    /// least 0 the result depends only on the current FrameCount. Moving FrameCount forward or back
    /// therefore gives the same pose as playing up to that frame.
    /// </summary>
    void Update()
    {
        // Checked first, so nothing is read or written while there is no pivot.
        if (Pivot == null) return;
        // Read once per pass, so every entry in this pass is compared against the same value.
        int f = player.FrameCount;
        // Walks the whole list without stopping early. Each match overwrites the previous one, so
        // the pass ends on the entry with the largest frame not above f. For f = 1392 that is the
        // entry for 1391.
        foreach (FrameSync val in keyframes)
        {
            // When f is below 0 nothing matches, and the pivot and card keep their current state.
            if (f >= val.frame)
            {
                // Replaces the whole local rotation, so x and z are set to the entry's values (0
                // in this table) rather than kept from before.
                Pivot.transform.localEulerAngles = val.rot + new Vector3(0, YawOffset, 0);
                // The entry's fov is doubled before use. For the frame 1265 entry, 69 becomes 138,
                // and UpdateCard then gives sides of 2 × tan(69°) × 500 ≈ 2605 at the default
                // CardDist.
                fov = val.fov * 2.0f;
                // Called once for each matching entry, so a pass at f = 1424 resizes the card once
                // for every entry in the table. Only the size from the last call remains when the
                // frame renders.
                UpdateCard();
            }
        }
    }
}
