/*
 * Builds the salad game: a table of ingredient pieces, three hidden salads and the
 * SaladBuilderGame that holds them. Every table piece carries one frame per salad element, and the
 * piece selects its own element by index. Each salad gets a row of picture slots and a matching
 * row of invisible bowl pieces, built from Recipes. Voice clip s is made for salad s, so the two
 * arrays line up by index.
 */
using System;
using EduUtils.Visual;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// Three salads, one at a time above the table: the slots at the top show what goes in the bowl.
    /// The table holds one of each ingredient in two rows (TableTomato, ...).
    /// </summary>
    public static class SaladBuilderGameScene
    {
        private static readonly (string name, SaladElement[] ingredients)[] Recipes =
        {
            ("GreekSalad", new[] { SaladElement.Tomato, SaladElement.Cucumber, SaladElement.Olive, SaladElement.Cheese }),
            ("GardenSalad", new[] { SaladElement.Lettuce, SaladElement.Carrot, SaladElement.Pepper, SaladElement.Onion }),
            ("CornSalad", new[] { SaladElement.Lettuce, SaladElement.Corn, SaladElement.Egg, SaladElement.Tomato })
        };

        public static void Build()
        {
            Kit.Camera();
            // Enum.GetNames gives the names in order of their values, and that order sets both the
            // table index and the child index.
            string[] elements = Enum.GetNames(typeof(SaladElement));

            var table = new ObjectSequence[elements.Length];
            for (int i = 0; i < table.Length; i++)
            {
                // Columns follow i % 5 at x -6, -3, 0, 3, 6. The first five pieces go at y -2.2
                // and the rest at -4, so i = 7 gives (0, -4).
                GameObject ingredient = Kit.Obj("Table" + elements[i], null, -6 + 3 * (i % 5), i < 5 ? -2.2f : -4);
                // Every piece gets all element frames in the same order, so child k is always
                // elements[k].
                foreach (string element in elements)
                {
                    ObjectSequence frame = Kit.Sequence(element, ingredient, 0, 0, element.ToLowerInvariant());
                    frame.transform.GetChild(0).localScale = new Vector3(1.4f, 1.4f, 1);
                    frame.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 1;
                }
                // Setting currentChildIndex to i makes table piece i show its own element.
                table[i] = Kit.Add<ObjectSequence>(ingredient, "currentChildIndex", i);
                ingredient.AddComponent<TableIngredient>();
                Kit.Box(ingredient, 1.4f, 1.4f);
            }

            var salads = new Salad[Recipes.Length];
            var voices = new AudioClip[Recipes.Length];
            for (int s = 0; s < salads.Length; s++)
            {
                SaladElement[] recipe = Recipes[s].ingredients;
                GameObject salad = Kit.Obj(Recipes[s].name, null, 0, 1);
                GameObject root = Kit.Obj("Root", salad);
                Kit.Sprite(Kit.Obj("Bowl", root), 5, 1.6f);
                var slots = new EmptyIngredient[recipe.Length];
                var inBowl = new BowlIngredient[recipe.Length];
                // For the four-item recipes, slots land at x -3, -1, 1 and 3, and bowl pieces at
                // -1.5, -0.5, 0.5 and 1.5.
                for (int i = 0; i < recipe.Length; i++)
                {
                    string element = recipe[i].ToString();
                    GameObject slot = Kit.Obj(element + "Slot", root, -3 + 2 * i, 2.5f);
                    Kit.Sprite(slot, 1.2f, 1.2f);
                    slots[i] = Kit.Add<EmptyIngredient>(slot, "Ingredient", recipe[i], "sprite", Picture(element.ToLowerInvariant()));
                    GameObject piece = Kit.Obj(element + "InBowl", root, -1.5f + i, 0.5f);
                    // Alpha 0 makes the bowl piece invisible while its object still exists.
                    Kit.Sprite(piece, 0.8f, 0.8f, new Color(1, 1, 1, 0), 1);
                    inBowl[i] = Kit.Add<BowlIngredient>(piece, "Ingredient", recipe[i]);
                }
                salads[s] = Kit.Add<Salad>(salad, "root", root, "emptyIngredients", slots, "bowlIngredients", inBowl);
                // The Salad component is added first, then its root is hidden, while the salad
                // object itself stays active.
                root.SetActive(false);
                voices[s] = Kit.Clip("voice_" + Recipes[s].name, 2);
            }

            Kit.Add<SaladBuilderGame>(Kit.Obj("SaladBuilderGame"),
                "lifeHUD", Kit.Lives(3),
                "goodSound", Kit.Clip("good"),
                "wrongSound", Kit.Clip("wrong"),
                "saladSounds", voices,
                "starsFX", Kit.Effect("Stars", 1),
                "saladSequences", table,
                "salads", salads);
        }

        private static Sprite Picture(string name)
        {
            // At 100 pixels per unit, 120 pixels gives 1.2 units, the same size as the slot
            // sprite.
            Sprite sprite = Sprite.Create(new Texture2D(120, 120), new Rect(0, 0, 120, 120), new Vector2(0.5f, 0.5f), 100);
            sprite.name = name;
            return sprite;
        }
    }
}
