/*
 * Holds the crafting recipes as an asset; both lookups scan the list in order and return the first
 * match or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cubes.Craft
{
    /// <summary>
    /// The crafting recipes: two ingredients, in either order, give a result.
    /// </summary>
    public class RecipiesContainer : ScriptableObject
    {
        public List<RecipeTemplate> Recipies = new List<RecipeTemplate>();

        public RecipeTemplate GetRecipeByIngredients(string first, string second)
        {
            // Ingredient order does not matter: ("A", "B") matches a recipe stored as B plus A.
            return Recipies.FirstOrDefault(r => r.First == first && r.Second == second || r.First == second && r.Second == first);
        }

        public RecipeTemplate GetRecipeByResult(string result)
        {
            // When several recipes give the same result, only the first is returned.
            return Recipies.FirstOrDefault(r => r.Result == result);
        }
    }

    [Serializable]
    public class RecipeTemplate
    {
        public string First;
        public string Second;
        public string Result;
    }
}
