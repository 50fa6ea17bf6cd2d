/*
 * Picks the next element to drop: random candy prefabs, with tool prefabs slipped in at fixed
 * counts.
 */
using EduUtils.GameUtil;

[System.Serializable]
public class AiurelCandyGenerator : ICandyGenerator {

    private const int toGiveBeforeTool = 50;

    public CrushCandyElement[] candiePrefabs;
    public CrushCandyElement[] toolPrefabs;
    public int given;
    public int toolsGiven;

    Randomizer candyRandom;

    //	Initialize them tucker
    public void Awake()
    {
        AiurelCrushElement.bottomedOutTools = 0;
        candyRandom = new Randomizer(1, candiePrefabs.Length, false);
    }


    //	Gets the item to fill in
    public override CrushCandyElement getElement()
    {

        // A tool comes when given is 150, 200 and so on, in array order until toolPrefabs runs
        // out.
        if( (given % toGiveBeforeTool == 0) && ( given > 100 ) && toolsGiven < toolPrefabs.Length)
        {
            toolsGiven ++;
            given ++;
            return toolPrefabs[toolsGiven-1];
        }

        given ++;

        if(!candyRandom.randomRule.hasNumbersLeft())
        {
            candyRandom.randomRule.Reset();
        }
        return candiePrefabs[candyRandom.getRandom(false)-1];

    }
}
