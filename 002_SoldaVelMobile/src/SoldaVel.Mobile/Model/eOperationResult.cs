/*
 * Carries the outcome of a service call: a success flag, header and message text, a process name,
 * an untyped ReturnData payload, document numbers, and a warning flag with its text. The two
 * constructors that take an eOperationResultType first run Init to clear the flag and texts, then
 * set the flag by outcome. The parameterless constructor only blanks the two document numbers and
 * sets both flags false, leaving Header, Message and ProcessName null.
 */
namespace SoldaVel.Mobile.Model
{
    public class eOperationResult<T>
    {
        private bool _IsSucceeded;
        private string _Header;
        private string _Message;
        private string _ProcessName;
        private object _ReturnData;
        private string _DocumentNumber;
        private string _DorlariaRecNo;
        private bool _IsWarning;
        private string _WarningMessage;

        public eOperationResult()
        {
            DorlariaRecNo = "";
            DocumentNumber = "";
            IsWarning = false;
            IsSucceeded = false;
        }


        /// <summary>
        /// Takes ProcessName from the caller and leaves Header as the empty string from Init. Any
        /// enum value other than Succeeded or Failed falls through the switch and keeps IsSucceeded
        /// false. DocumentNumber and DorlariaRecNo are not set here and stay null.
        /// </summary>
        public eOperationResult(eOperationResultType OperationResultType, string ProcessName, string Message)
        {
            Init();
            switch (OperationResultType)
            {
                case eOperationResultType.Succeeded:
                    IsSucceeded = true;
                    break;
                case eOperationResultType.Failed:
                    IsSucceeded = false;
                    break;
            }
            this.ProcessName = ProcessName;
            this.Message = Message;
            IsWarning = false;
        }

        /// <summary>
        /// Uses the same outcome handling, but sets Header by outcome instead of taking a process
        /// name, so ProcessName stays null.
        /// </summary>
        public eOperationResult(eOperationResultType OperationResultType, string Message)
        {
            Init();
            switch (OperationResultType)
            {
                case eOperationResultType.Succeeded:
                    IsSucceeded = true;
                    Header = "Bildiri !";
                    break;
                case eOperationResultType.Failed:
                    IsSucceeded = false;
                    Header = "Hata !";
                    break;
            }

            IsWarning = false;
            this.Message = Message;
        }


        public bool IsSucceeded
        {
            get { return _IsSucceeded; }
            set { _IsSucceeded = value; }
        }

        public string Header
        {
            get { return _Header; }
            set { _Header = value; }
        }
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        public string ProcessName
        {
            get { return _ProcessName; }
            set { _ProcessName = value; }
        }

        /// <summary>
        /// Must run before the switch, because the switch assigns only in its matched cases.
        /// </summary>
        private void Init()
        {
            IsSucceeded = false;
            Header = "";
            Message = "";
        }
        /// <summary>
        /// Typed object rather than T, so readers cast the payload themselves.
        /// </summary>
        public object ReturnData

        {
            get { return _ReturnData; }
            set { _ReturnData = value; }
        }

        public string DocumentNumber
        {
            get { return _DocumentNumber; }
            set { _DocumentNumber = value; }
        }

        public string DorlariaRecNo
        {
            get { return _DorlariaRecNo; }
            set { _DorlariaRecNo = value; }
        }

        public bool IsWarning
        {
            get { return _IsWarning; }
            set { _IsWarning = value; }
        }
        public string WarningMessage
        {
            get { return _WarningMessage; }
            set { _WarningMessage = value; }
        }

    }
}
