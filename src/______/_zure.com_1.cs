using System;
using System.Collections;
public class myReverserClass:IComparer{
  
    int IComparer.Compare(Object x, Object y) {
	//IP入力n.n.nn.nに対応した比較大小	
            int xInt, yInt;
	bool xBool = Int32.TryParse(x.ToString(),out xInt);
	bool yBool = Int32.TryParse(y.ToString(),out yInt);
	if(xBool){//xが数字だったら
		if(yBool){//yも数字だったら
			return Convert.ToInt32(x) - Convert.ToInt32(y);
		}
	}
	if(xBool && !yBool){	return -1;	}
	if(!xBool){//xが数字でなかったら
		if(yBool){//yは数字だったら
			return 1;
		}
	}

	//strの比較
return (new CaseInsensitiveComparer()).Compare( x, y );
  }
}
