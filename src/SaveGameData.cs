using Microsoft.Xna.Framework;

namespace GameDataClass
{
    /// <summary>
    /// The save file's content: the view (position, pivot and page) of each issue, issue 1 in
    /// slot 0. A struct, so GameplayScreen can write its slot before anything is loaded.
    /// </summary>
    public struct SaveGameData
    {
        public Vector2 position0, position1, position2, position3, position4,
                       position5, position6, position7, position8, position9;
        public Vector2 origin0, origin1, origin2, origin3, origin4,
                       origin5, origin6, origin7, origin8, origin9;
        public int page0, page1, page2, page3, page4, page5, page6, page7, page8, page9;
    }
}
