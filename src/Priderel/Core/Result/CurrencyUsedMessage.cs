/*
 * Records a spend of Fate and Nex as an appliable message. It builds the player-facing text and
 * client script, is logged through the change applier's currency logger when applied, and presents
 * through the fate-change formatter.
 */
using System;
using Priderel.Core.Interfaces;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result
{
    public class CurrencyUsedMessage : AppliableMessage<Object>, ICurrencyChangeMessage
    {
        public CurrencyUsedMessage(int fateUsed, int nexUsed, Character character, CurrencyUsePurpose purpose)
        {
            // Stored as a negative total; for example, 2 Fate and 3 Nex gives -5.
            CurrencyChangeAmount = -(fateUsed + nexUsed); 

            _character = character;
            FateUsed = fateUsed;
            NexUsed = nexUsed;
            Purpose = purpose;

            // With 2 Fate and 3 Nex the text reads "You have spent 2 Fate and 3 Nex..."; a zero
            // amount is left out along with the joining "and".
            _message = "You have spent ";
            if (fateUsed > 0)
                _message += fateUsed + " Fate"; 
            if (nexUsed > 0)
            {
                if (fateUsed > 0) 
                    _message += " and ";
                _message += nexUsed + " Nex"; 
            }
            _message += "...and thank you! It's folk like you who keep the game running."; 

            Image = "significantevent";
        
            // With the same amounts this gives displayFateChange(-2,-3).
            Script = "displayFateChange(-" + fateUsed + ",-" + nexUsed + ")";
        }

        public int CurrencyChangeAmount { get; set; }

        public override Object ApplyChanges(IChangeApplier changeApplier)
        {
            return changeApplier.CurrencyLogger.LogCurrencyUse(this);
        }
        protected Character _character { get; set; }
        public int FateUsed { get; set; }
        public int NexUsed { get; set; }
        public CurrencyUsePurpose Purpose { get; set; }
        public Character GetCharacter()
        {
            return _character;
        }

        public override IResultPresentation GetPresentation(IResultFormatter formatter)
        {
            return formatter.GetFateChangeResult(this);
        }
    }
}
