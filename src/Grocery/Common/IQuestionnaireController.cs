/*
 * Collects questionnaire answers through one setter per option kind, tracks whether the
 * questionnaire was answered, and builds buy-list combinations as strings.
 */
using System;
using System.Collections.Generic;

namespace Grocery.Common
{
    public interface IQuestionnaireController
    {
        //get the buy_list combination 
        List<String> createBuyListCombinations();
        void SetAffluenceOption(AffluenceOptions affluence);
        void SetFamilySizeOption(FamilySizeOptions familysize);
        void SetBaby(Baby baby);
        void SetPetOptions(PetOptions pet);
        //set/get flag indicating whether Questionnaire was answered
        bool IsQuestionnaireAnswered();
        void SetQuestionnaireAnswered(bool answered);
    }
        
        /// <summary>
        /// Values are set explicitly from 0 to 3, so reordering the members does not change any
        /// member's numeric value.
        /// </summary>
        public enum PetOptions
        {
            Dog = 0,
            Cat = 1,
            Others = 2,
            None = 3
        }
}
