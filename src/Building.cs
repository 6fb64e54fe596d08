/*
 * Buildings carry a collision box chosen from their texture path and are drawn unless they are
 * marked empty. SetCollisionBox must run after texturePath is set: it maps each listed path to a
 * box measured in unscaled pixels and doubled, and leaves the box as it was for any other path.
 * For objects in TheGame.instance.buildings, these boxes, offset by position, are what
 * AI.NoSegmentCollision tests sight lines against. A wrong box therefore changes both line of
 * sight and which path nodes findWay can reach.
 */
using Microsoft.Xna.Framework;

namespace garmenex
{
    /// <summary>
    /// A GameObject whose visibility depends on isEmpty and whose box depends on texturePath.
    /// </summary>
    public class Building : GameObject
    {
        /// <summary>
        /// When true, the building is drawn only in the level editor; its collision box still comes
        /// from SetCollisionBox like any other.
        /// </summary>
        public bool isEmpty;
        public Building()
        {
            // Starts with a zero box whose corners coincide, so until SetCollisionBox matches a
            // path the building blocks no sight line, because det over a diagonal whose two ends
            // are the same point is always 0.
            CollisionBoxLeftTop = new Vector2(0, 0) * 2;
            CollisionBoxRightBottom = new Vector2(0, 0) * 2;
        }
        /// <summary>
        /// Each path has its own if rather than an else-if, so every comparison runs, but the paths
        /// are distinct, so at most one branch applies. Every value is doubled: for example, (3,32)
        /// and (72,118) become a box from (6,64) to (144,236) relative to position. A path not
        /// listed here keeps the previous box.
        /// </summary>
        public void SetCollisionBox()
        {
            // TileEmpty maps to a 40 by 40 box starting at the origin.
            if (this.texturePath == "Buildings/TileEmpty")
            {
                CollisionBoxLeftTop = new Vector2(0, 0) * 2;
                CollisionBoxRightBottom = new Vector2(20, 20) * 2;
            }
            // Building_02_01 through _07 and _09 share the (3,32) to (72,118) box.
            if (this.texturePath == "Buildings/Building_02_01")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_02")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_03")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_04")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_05")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_06")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_07")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            // _08 differs only in its left edge, 9 instead of 3, which becomes 18 after doubling.
            if (this.texturePath == "Buildings/Building_02_08")
            {
                CollisionBoxLeftTop = new Vector2(9, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_09")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            // From _10 on, the bottom edge sits at 115 rather than 118 (230 doubled). _10, _11,
            // _13, _15, _16, _18, _20 and _21 all use (7,32) to (70,115).
            if (this.texturePath == "Buildings/Building_02_10")
            {
                CollisionBoxLeftTop = new Vector2(7, 32) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_11")
            {
                CollisionBoxLeftTop = new Vector2(7, 32) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            // _12 and _14 move the top edge up to 27, which is 54 doubled.
            if (this.texturePath == "Buildings/Building_02_12")
            {
                CollisionBoxLeftTop = new Vector2(7, 27) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_13")
            {
                CollisionBoxLeftTop = new Vector2(7, 32) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_14")
            {
                CollisionBoxLeftTop = new Vector2(7, 27) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_15")
            {
                CollisionBoxLeftTop = new Vector2(7, 32) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_16")
            {
                CollisionBoxLeftTop = new Vector2(7, 32) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            // _17 combines a top edge of 27 with a left edge of 11.
            if (this.texturePath == "Buildings/Building_02_17")
            {
                CollisionBoxLeftTop = new Vector2(11, 27) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_18")
            {
                CollisionBoxLeftTop = new Vector2(7, 32) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            // _19 has the smallest top value in the intact set, 24, which is 48 doubled.
            if (this.texturePath == "Buildings/Building_02_19")
            {
                CollisionBoxLeftTop = new Vector2(7, 24) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_20")
            {
                CollisionBoxLeftTop = new Vector2(7, 32) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_21")
            {
                CollisionBoxLeftTop = new Vector2(7, 32) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            // _22, _25 and _26 share the widest box, (3,34) to (75,115), which is 72 units across
            // before doubling.
            if (this.texturePath == "Buildings/Building_02_22")
            {
                CollisionBoxLeftTop = new Vector2(3, 34) * 2;
                CollisionBoxRightBottom = new Vector2(75, 115) * 2;
            }
            // _23 starts at the texture's left edge, x 0.
            if (this.texturePath == "Buildings/Building_02_23")
            {
                CollisionBoxLeftTop = new Vector2(0, 32) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            // _24 has the largest top value, 37, with its right edge at 72.
            if (this.texturePath == "Buildings/Building_02_24")
            {
                CollisionBoxLeftTop = new Vector2(7, 37) * 2;
                CollisionBoxRightBottom = new Vector2(72, 115) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_25")
            {
                CollisionBoxLeftTop = new Vector2(3, 34) * 2;
                CollisionBoxRightBottom = new Vector2(75, 115) * 2;
            }
            if (this.texturePath == "Buildings/Building_02_26")
            {
                CollisionBoxLeftTop = new Vector2(3, 34) * 2;
                CollisionBoxRightBottom = new Vector2(75, 115) * 2;
            }
            // Destroyed variants reuse the intact boxes: Destr_01 to _07 match _01.
            if (this.texturePath == "Buildings/Destr_Building_02_01")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            if (this.texturePath == "Buildings/Destr_Building_02_02")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            if (this.texturePath == "Buildings/Destr_Building_02_03")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            if (this.texturePath == "Buildings/Destr_Building_02_04")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            if (this.texturePath == "Buildings/Destr_Building_02_05")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            if (this.texturePath == "Buildings/Destr_Building_02_06")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            if (this.texturePath == "Buildings/Destr_Building_02_07")
            {
                CollisionBoxLeftTop = new Vector2(3, 32) * 2;
                CollisionBoxRightBottom = new Vector2(72, 118) * 2;
            }
            // Destr_08, _09, _12 and _13 use (7,32) to (70,115).
            if (this.texturePath == "Buildings/Destr_Building_02_08")
            {
                CollisionBoxLeftTop = new Vector2(7, 32) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            if (this.texturePath == "Buildings/Destr_Building_02_09")
            {
                CollisionBoxLeftTop = new Vector2(7, 32) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            // Destr_10 matches _17's box, and Destr_11 matches _19's box.
            if (this.texturePath == "Buildings/Destr_Building_02_10")
            {
                CollisionBoxLeftTop = new Vector2(11, 27) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            if (this.texturePath == "Buildings/Destr_Building_02_11")
            {
                CollisionBoxLeftTop = new Vector2(7, 24) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            if (this.texturePath == "Buildings/Destr_Building_02_12")
            {
                CollisionBoxLeftTop = new Vector2(7, 32) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            if (this.texturePath == "Buildings/Destr_Building_02_13")
            {
                CollisionBoxLeftTop = new Vector2(7, 32) * 2;
                CollisionBoxRightBottom = new Vector2(70, 115) * 2;
            }
            // Destr_14 and _15 match _22's box.
            if (this.texturePath == "Buildings/Destr_Building_02_14")
            {
                CollisionBoxLeftTop = new Vector2(3, 34) * 2;
                CollisionBoxRightBottom = new Vector2(75, 115) * 2;
            }
            if (this.texturePath == "Buildings/Destr_Building_02_15")
            {
                CollisionBoxLeftTop = new Vector2(3, 34) * 2;
                CollisionBoxRightBottom = new Vector2(75, 115) * 2;
            }

            
        }
        /// <summary>
        /// Non-empty buildings are always drawn; empty ones are drawn only while
        /// TheGame.instance.isLevelEditor is true, and otherwise nothing is drawn.
        /// </summary>
        public override void Draw()
        {
                if (isEmpty == true && TheGame.instance.isLevelEditor == true)
                {
                    base.Draw();
                    return;
                }
                else if (isEmpty == false)
                {
                    base.Draw();
                }
        }
    }  
}
