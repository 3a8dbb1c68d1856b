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

	//n.n.nn.nなら区切りごとに比較
	string[] xs = x.ToString().Split('.');
	string[] ys = y.ToString().Split('.');
	if(xs.Length > 1 && ys.Length > 1){
		for(int i = 0; i < xs.Length && i < ys.Length; i++){
			int r = ((IComparer)this).Compare(xs[i], ys[i]);
			if(r != 0){	return r;	}
		}
		return xs.Length - ys.Length;
	}
	//strの比較
return (new CaseInsensitiveComparer()).Compare( x, y );
  }
}
